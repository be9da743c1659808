/*
 * Converts ints, bools, floats, Vector2, Vector3 and Color values to and from strings, joining
 * vector and colour components with ';'. Floats use the invariant culture, so a decimal point is
 * always written as '.'. Because ';' differs from the '#' and '|' that callers use to join values,
 * one serialised vector or colour fits into those formats as a single field.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class SerialisationUtility {

    const char spliter = ';';
    const string trueString = "true";
    const string falseString = "false";

    public static string Serialise(int value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static int DeserialiseInt(string value)
    {
        return int.Parse(value);
    }

    public static string Serialise(bool value){
        return value ? trueString : falseString;
    }

    public static bool DeserialiseBool(string value)
    {
        // Only the exact string "true" gives true; "True", an empty string or anything else gives
        // false.
        return value == trueString;
    }

    public static string Serialise(Vector3 value)
    {
        string x = value.x.ToString(CultureInfo.InvariantCulture);
        string y = value.y.ToString(CultureInfo.InvariantCulture);
        string z = value.z.ToString(CultureInfo.InvariantCulture);
        // Components are written as x;y;z. For example, (1, 2.5, 0) gives "1;2.5;0".
        StringBuilder builder = new StringBuilder();
        builder.Append(x);
        builder.Append(spliter);
        builder.Append(y);
        builder.Append(spliter);
        builder.Append(z);
        return builder.ToString();
    }

    public static Vector3 DeserialiseVector3(string value)
    {
        // Needs at least three parts; any extra parts are ignored.
        string[] parts = value.Split(spliter);
        float x = DeserialiseFloat(parts[0]);
        float y = DeserialiseFloat(parts[1]);
        float z = DeserialiseFloat(parts[2]);
        return new Vector3(x, y, z);
    }
    public static string Serialise(Vector2 value)
    {
        string x = value.x.ToString(CultureInfo.InvariantCulture);
        string y = value.y.ToString(CultureInfo.InvariantCulture);
        // Components are written as x;y. For example, (1.5, -2) gives "1.5;-2".
        StringBuilder builder = new StringBuilder();
        builder.Append(x);
        builder.Append(spliter);
        builder.Append(y);
        return builder.ToString();
    }
    
    public static Vector2 DeserialiseVector2(string value)
    {
        // Needs at least two parts, read as x and then y.
        string[] parts = value.Split(spliter);
        float x = DeserialiseFloat(parts[0]);
        float y = DeserialiseFloat(parts[1]);
        return new Vector2(x, y);
    }

    public static string Serialise(float value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static float DeserialiseFloat(string value)
    {
        return float.Parse(value, CultureInfo.InvariantCulture);
    }

    public static string Serialise(Color value)
    {
        // Channels are written in r;g;b;a order. For example, opaque white gives "1;1;1;1".
        StringBuilder builder = new StringBuilder();
        builder.Append(Serialise(value.r));
        builder.Append(spliter);
        builder.Append(Serialise(value.g));
        builder.Append(spliter);
        builder.Append(Serialise(value.b));
        builder.Append(spliter);
        builder.Append(Serialise(value.a));
        return builder.ToString();
    }

    public static Color DeserialiseColor(string value)
    {
        // Needs four parts, read in r, g, b, a order to match Serialise(Color).
        string[] parts = value.Split(spliter);
        return new Color() {
            r = DeserialiseFloat(parts[0]),
            g = DeserialiseFloat(parts[1]),
            b = DeserialiseFloat(parts[2]),
            a = DeserialiseFloat(parts[3])
        };
    }
}
