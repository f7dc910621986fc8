/*
 * Unit-checks Conversion's number formatting and its string-based big-number arithmetic, and the
 * mesh CustomFontMeshGenerator builds from a font. The font test reads the generator's private str
 * and font fields by reflection. It rebuilds the expected layout from the font's character info,
 * then checks that the mesh is rebuilt only when the font texture changes.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ConversionTests
    {
        /// <summary>
        /// Except for 0, 999 and 4096, each value is a power of 1024 and so sits just past a unit
        /// step. For example, 1048576 shows as 1,048K in the full form with thousands commas, and
        /// as 1M in the short brick form. Zero and the largest value give empty strings in both
        /// forms.
        /// </summary>
        [Theory]
        [InlineData(0f, "", "")]
        [InlineData(999f, "999", "999")]
        [InlineData(4096f, "4,096", "4K")]
        [InlineData(1048576f, "1,048K", "1M")]
        [InlineData(1073741824f, "1,073M", "1B")]
        [InlineData(1099511627776f, "1,099B", "1T")]
        [InlineData(1125899906842624f, "1,125T", "1P")]
        [InlineData(1.1529215e18f, "1,152P", "1E")]
        [InlineData(1.1805916e21f, "1,180E", "1Z")]
        [InlineData(1.2089258e24f, "1,208Z", "1Y")]
        [InlineData(1.2379400e27f, "1,237Y", "1aa")]
        [InlineData(1.2676506e30f, "", "")]
        public void EachUnitRangeIsShownWithItsUnit(float value, string unit, string brick)
        {
            Assert.Equal(unit, Conversion.StringUnit(value));
            Assert.Equal(brick, Conversion.StringUnitBrick(value));
        }

        [Fact]
        public void TheBigNumberStringArithmetic()
        {
            // Products of decimal strings drop the fraction: 0.5 × 0.5 = 0.25 gives 0, while 12.5
            // × 0.4 gives exactly 5.
            Assert.Equal("56088", Conversion.StringMultWithDot("123", "456"));
            Assert.Equal("3", Conversion.StringMultWithDot("1.5", "2"));
            Assert.Equal("5", Conversion.StringMultWithDot("12.5", "0.4"));
            Assert.Equal("0", Conversion.StringMultWithDot("0.5", "0.5"));
            Assert.Equal("0", Conversion.StringMultWithDot("0", "5"));
            Assert.Equal("99999999999999999999", Conversion.StringSub("100000000000000000000", "1"));
            Assert.Equal("-1", Conversion.StringSub("1", "2"));
            Assert.Equal("15241578753238836527968299765279684", Conversion.StringMultNoDot("123456789012345678", "123456789012345678"));
            // Division truncates toward zero, so 100 / 7 gives 14 and -7 / 2 gives -3.
            Assert.Equal("14", Conversion.StringDivide("100", "7"));
            Assert.Equal("-3", Conversion.StringDivide("-7", "2"));
            Assert.Throws<System.DivideByZeroException>(() => Conversion.StringDivide("1", "0"));
            Assert.Equal("100000000000000000000", Conversion.StringAdd("99999999999999999999", "1"));
            // StringCompare means greater than or equal, so equal values compare true.
            Assert.True(Conversion.StringCompare("6", "5"));
            Assert.True(Conversion.StringCompare("5", "5"));
            Assert.False(Conversion.StringCompare("4", "5"));
            Assert.True(Conversion.FloatCompare(2, 2));
            Assert.False(Conversion.FloatCompare(1, 2));
        }

        [Fact]
        public void EmptyOperandsMultiplyToOneAndNeverCompareGreater()
        {
            // An empty operand multiplies to 1, and any comparison involving an empty string is
            // false.
            Assert.Equal("1", Conversion.StringMultNoDot("", "5"));
            Assert.Equal("1", Conversion.StringMultNoDot("5", ""));
            Assert.False(Conversion.StringCompare("", "1"));
            Assert.False(Conversion.StringCompare("1", ""));
            Assert.False(Conversion.StringCompare("", ""));
        }
    }

    public class FontMeshTests
    {
        [Fact]
        public void EachCharacterIsAQuadLaidByItsAdvanceAndTheMeshIsRebuiltWithTheFontTexture()
        {
            var game = new Game(Game.Played());
            game.Do("wait 0.1");
            var generator = Object.FindObjectOfType<CustomFontMeshGenerator>();
            string text = (string)typeof(CustomFontMeshGenerator).GetField("str", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(generator);
            var font = (Font)typeof(CustomFontMeshGenerator).GetField("font", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(generator);
            var mesh = generator.GetComponent<MeshFilter>().mesh;
            // Each character takes four vertices, four UVs and six triangle indices. The quad's
            // two triangles share the diagonal from vertex 0 to vertex 2.
            Assert.Equal(text.Length * 4, mesh.vertices.Length);
            Assert.Equal(text.Length * 6, mesh.triangles.Length);
            Assert.Equal(text.Length * 4, mesh.uv.Length);
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, mesh.triangles.Take(12));
            float pen = 0;
            for (int i = 0; i < text.Length; i++)
            {
                font.GetCharacterInfo(text[i], out CharacterInfo info);
                // The pen starts at 0 and moves by each character's advance. A quad spans minX to
                // maxX from the pen, running from maxY at its first vertex down to minY at its
                // fourth.
                Assert.Equal(pen + info.minX, mesh.vertices[4 * i].x);
                Assert.Equal(pen + info.maxX, mesh.vertices[4 * i + 1].x);
                Assert.Equal(info.maxY, mesh.vertices[4 * i].y);
                Assert.Equal(info.minY, mesh.vertices[4 * i + 3].y);
                pen += info.advance;
            }

            var before = mesh.vertices;
            game.Do("wait 0.1");
            // With nothing changed, the same vertex array is kept. Requesting a new character in
            // the font texture forces a rebuild into a new array that holds equal positions.
            Assert.Same(before, mesh.vertices);
            font.RequestCharactersInTexture("☃");
            game.Do("wait 0.1");
            Assert.NotSame(before, mesh.vertices);
            Assert.Equal(before, mesh.vertices);
        }
    }
}
