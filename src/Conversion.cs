/*
 * Formats large numbers as short labels and does whole-number arithmetic on numbers held as
 * decimal strings. The two StringUnit methods round a float to a whole-number string and use its
 * character count to pick a magnitude suffix. StringMultWithDot multiplies two decimal strings
 * digit by digit and keeps only the integer part of the product. The other string methods parse
 * their operands as BigInteger, so values beyond any built-in numeric type can be added,
 * subtracted, multiplied, divided and compared. Every member is static and none of them share
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Numerics;

public class Conversion : MonoBehaviour {
 
    /// <summary>
    /// Keeps the leading four to six characters with a thousands comma and names the dropped groups
    /// with a suffix; lower digits are cut off, not rounded. Example: 1234567 has seven characters,
    /// so the last three are removed to leave "1234", the comma goes in after the first character,
    /// and the result is "1,234K". 1234 gives "1,234" and 512 stays "512". Strings longer than
    /// thirty characters return an empty string.
    /// </summary>
    public static string StringUnit(float valuefloat)
    {
        // The "##" custom format rounds to a whole number and writes no decimal or group
        // separators, so Length counts only the integer characters.
        string str = valuefloat.ToString("##");
     
        int value = str.Length;
 
        if (value <= 6)
        {
            if (value <= 3)
            {
                return str;
            }
            else
            {
                return str.Insert(value - 3, ",");
            }
        }
        else if (value <= 9)
        {
            // Each tier removes three more trailing characters than the one before, so the kept
            // part is always four to six characters long. The comma then goes before the last
            // three of those kept characters.
            str = str.Remove(value - 3, 3);
            return str.Insert(value - 6, ",") + "K";
        }
        else if (value <= 12)
        {
            str = str.Remove(value - 6, 6);
            return str.Insert(value - 9, ",") + "M";
        }
        else if (value <= 15)
        {
            str = str.Remove(value - 9, 9);
            return str.Insert(value - 12, ",") + "B";
        }
        else if (value <= 18)
        {
            str = str.Remove(value - 12, 12);
            return str.Insert(value - 15, ",") + "T";
        }
        else if (value <= 21)
        {
            str = str.Remove(value - 15, 15);
            return str.Insert(value - 18, ",") + "P";
        }
        else if (value <= 24)
        {
            str = str.Remove(value - 18, 18);
            return str.Insert(value - 21, ",") + "E";
        }
        else if (value <= 27)
        {
            str = str.Remove(value - 21, 21);
            return str.Insert(value - 24, ",") + "Z";
        }
        else if (value <= 30)
        {
            str = str.Remove(value - 24, 24);
            return str.Insert(value - 27, ",") + "Y";
        }
        else 
        {
            return "";
        }
    }

     /// <summary>
     /// Keeps only the leading one to three characters and appends a suffix, one step larger than
     /// the suffix StringUnit gives for the same length. Example: 123456 loses its last three
     /// characters and becomes "123K". 1234567 becomes "1M" here, where StringUnit gives "1,234K".
     /// Lengths 28 to 30 get "aa", and anything longer returns an empty string.
     /// </summary>
     public static string StringUnitBrick(float valuefloat)
    {
        string str = valuefloat.ToString("##");
     
        int value = str.Length;
 
        if (value <= 3)
        {
            return str;

        }
        else if (value <= 6)
        {
            str = str.Remove(value - 3, 3);
            str = str + "K";
            return str;
        }
        else if (value <= 9)
        {
      
            str = str.Remove(value - 6, 6);
            str = str + "M";
            return str;
        }
        else if (value <= 12)
        {
            str = str.Remove(value - 9, 9);
            str = str + "B";
            return str;
        }
        else if (value <= 15)
        {
            str = str.Remove(value - 12, 12);
            str = str + "T";
            return str;
        }
        else if (value <= 18)
        {
            str = str.Remove(value - 15, 15);
            str = str + "P";
            return str;
        }
        else if (value <= 21)
        {
            str = str.Remove(value - 18, 18);
            str = str + "E";
            return str;
        }
        else if (value <= 24)
        {
            str = str.Remove(value - 21, 21);
            str = str + "Z";
             return str;
        }
        else if (value <= 27)
        {
            str = str.Remove(value - 24, 24);
            str = str + "Y";
             return str;
        }
        else if (value <= 30)
        {
            str = str.Remove(value - 27, 27);
            str = str + "aa";
            return str;
        }
        else 
        {
            return "";
        }
    }
    //带小数点的字符串String相乘
    //两个成功转换的string相乘
    public static string StringMultWithDot(string a, string b)
    {
        // Each operand is copied into an int array without its dot, and A_Place and B_Place count
        // the digits after the dot, with -1 meaning there is no dot. The digits are stored as
        // character codes, so 48 (the code for '0') is subtracted during multiplication. Example:
        // "1.5" stores the codes for 1 and 5 and leaves A_Place at 1.
        char[] Anum = a.ToCharArray();
        char[] Bnum = b.ToCharArray();
        int AL = Anum.Length;
        int BL = Bnum.Length;
        int A_Place = -1;
        int B_Place = -1;
        int[] A = new int[AL + BL];
        int[] B = new int[AL + BL];
        int j = 0;
        for (int i = 0; i < AL; i++)
        {
            // Stepping j back cancels the j++ below, so the next digit fills the slot the dot
            // would have taken. From here on, each digit adds one to A_Place.
            if (Anum[i] == '.')
            {
                A_Place++;
                j--;
            }
            else
            {
                if (A_Place != -1) A_Place++;
                A[j] = Convert.ToInt32(Anum[i]);
            }
            j++;
        }
        j = 0;
        for (int i = 0; i < BL; i++)
        {
            if (Bnum[i] == '.')
            {
                B_Place++;
                j--;
            }
            else
            {
                if (B_Place != -1) B_Place++;
                B[j] = Convert.ToInt32(Bnum[i]);
            }
            j++;
        }
        // The dot is dropped from the lengths so that AL and BL count digits only.
        if (A_Place != -1) AL--;
        if (B_Place != -1) BL--;
        // After this line A_Place holds the total count of fractional digits in the product; an
        // operand without a dot (-1) has none.
        A_Place = Math.Max(A_Place, 0) + Math.Max(B_Place, 0);

        // Schoolbook multiplication: the product of digit i and digit k is added to cell i+k+1,
        // and its carry moves one cell left at each step. Example: "1.5" times "3" (digits 1,5 and
        // 3, one fractional digit) fills C as [0,4,5].
        int[] C = new int[AL + BL];
        for (int i = AL - 1; i >= 0; i--)
        {
            for (int k = BL - 1; k >= 0; k--)
            {
                C[i + k + 1] += (A[i] - 48) * (B[k] - 48);
                C[i + k] += (C[i + k + 1] / 10);
                C[i + k + 1] = (C[i + k + 1] % 10);
            }
        }
        int Point = 0;
        // Skips leading zero cells, up to the last digit of the integer part.
        while (Point < AL + BL - A_Place - 1 && C[Point] == 0) { Point++; }
        char[] Cchar = new char[AL + BL + 2];
        string s;
        // When count reaches the number of integer digits, a dot is written and i is stepped back
        // so that the same digit is written next. For [0,4,5] with Point 1 and one fractional
        // digit, the text is "4.5".
        for (int i = Point, p = 0, count = 0; i < AL + BL; i++, p++, count++)
        {
            if (count == AL + BL - Point - A_Place)
            {
                Cchar[p] = '.';
                i--;
            }
            else Cchar[p] = Convert.ToString(C[i])[0];
        }
        // The unused tail of Cchar is dropped with the '\0' it holds.
        s = new string(Cchar).TrimEnd('\0');
        // Only the part before the dot is returned, so the fraction is cut off rather than
        // rounded: "1.5" times "3" returns "4".
        s = s.Split('.')[0];
        return s;
    }

    //简易高精度小学减法乘法运算（高精度减法要特别注意，至少在这个小型公共库中不存在负数运算情况，但是要预防和避免使用者输入错误的数字）  
    //减法时a大于b
    public static string StringSub(string a, string b)
    {
        // BigInteger.Parse throws a FormatException for text that is not a whole number, such as
        // text containing a dot. A negative difference comes back with a leading minus sign.
        return BigInteger.Subtract(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }

    /// <summary>
    /// 相乘，任一为空时返回1
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static string StringMultNoDot(string a, string b)
    {
        if (a == "" || b == "") return "1";

        return BigInteger.Multiply(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }
    public static string StringDivide(string a, string b)
    {
        // Integer division truncates toward zero, so "7" divided by "2" gives "3". A zero divisor
        // throws DivideByZeroException.
        return BigInteger.Divide(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }

    /// <summary>
    /// 第一个数大于或等于第二个数返回true
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static bool StringCompare(string a, string b)
    {
        // An empty operand gives false before any parsing is attempted.
        if (a == "" || b == "") return false;

        // Only -1, meaning a is smaller, leads to false; every other result of Compare returns
        // true.
        int Count = BigInteger.Compare(BigInteger.Parse(a), BigInteger.Parse(b));
        if (Count == 1) return true;
        else if (Count == -1) return false;
        else return true;  //相等时返回true
    }
    public static bool FloatCompare(float a, float b)
    {
        // Follows the same rule as StringCompare, so equal values give true. A NaN operand makes
        // the comparison false.
        if (a >= b) return true;
        else return false;
    }

    public static string StringAdd(string a, string b)
    {
        // Adds two whole-number strings with no size limit; a dot in either operand makes Parse
        // throw.
        return BigInteger.Add(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }
}
