/*
 * Checks aiming. Holding the aim control and pointing turns platform tanks toward the pointer and
 * sets targeting_self, while releasing or pointing elsewhere clears it.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AimTests
    {
        /// <summary>
        /// Unsigned angle in degrees between a and b in the XY plane, from atan2 of their cross and
        /// dot products. (0,1) against (1,0) gives atan2(-1, 0) = -90, so 90.
        /// </summary>
        static double Angle(Vector3 a, Vector3 b) =>
            System.Math.Abs(System.Math.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y)) * 180 / System.Math.PI;

        [Fact]
        public void HoldingTheFieldTurnsPlatformTanksToThePointerAndReleaseReaims()
        {
            var game = new Game(Game.Played(("plantform11", 1), ("plantform12", 1)));
            game.Do("wait 1");
            var tank = Plantform.Instance.plantforms_go[11];
            game.Do("press Canvas/aim", "point CanvasTop/piggy", "wait 3");
            Assert.True(Plantform.Instance.targeting_self);
            var pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition) - tank.position;
            Assert.True(Angle(tank.up, pointer) < 10, $"{tank.up} vs {pointer}");
            // The pointer vector is measured from tank 11, so tank 12, at another position, gets a
            // looser bound.
            Assert.True(Angle(Plantform.Instance.plantforms_go[12].up, pointer) < 30);

            game.Do("release", "wait 4");
            Assert.False(Plantform.Instance.targeting_self);
            Assert.True(Angle(tank.up, pointer) > 10);
        }

        [Fact]
        public void LeavingTheBandLetsGo()
        {
            var game = new Game(Game.Played(("plantform11", 1)));
            game.Do("wait 1", "press Canvas/aim", "point Canvas/plantform5", "wait 0.3");
            Assert.False(Plantform.Instance.targeting_self);
            Assert.Equal("released", game.Do("release"));
        }
    }
}
