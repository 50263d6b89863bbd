using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// A wrapper over a MiniJSON dictionary. Its getters return a default value for a missing key or
/// for null data.
/// </summary>
public class JSONObject
{
    private Dictionary<string, object> mData = new Dictionary<string, object>();

    public JSONObject()
    {
    }

    /// <summary>
    /// If the text does not deserialize to an object, for example an array or a scalar, the as-cast
    /// leaves mData null. Getters then return defaults and ToString returns an empty string.
    /// </summary>
    public JSONObject(string jsonString)
    {
        mData = Json.Deserialize(jsonString) as Dictionary<string, object>;
    }

    public JSONObject(Dictionary<string, object> data)
    {
        // This keeps the caller's dictionary itself, so changes made through either side are
        // shared.
        mData = data;
    }

    /// <summary>
    /// Turns CSV with a header line into a JSON array with one object per row, keyed by the header
    /// names. Blank lines are dropped before the count, so a header and at least one data row must
    /// remain. For example, "id,name\n7,Bob" gives [{"id":7,"name":"Bob"}] followed by a newline.
    /// </summary>
    public static string CsvToJson(string value)
    {
        if (value == null) { return null; }

        // Split lines.
        string[] lines = value.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        if (lines.Length < 2)
        {
            throw new Exception("Must have header line.");
        }

        // Get field names.
        string[] fieldNames = SplitQuotedLine(lines[0], ',');

        // Write the json objects to a StringBuilder.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        // String array operator.
        stringBuilder.Append("[");

        // Output each line.
        for (int i = 1; i < (lines.Length); ++i)
        {
            // Get field values.
            string[] fields = SplitQuotedLine(lines[i], ',');
            // Every row must have exactly as many fields as the header. A mismatch throws, and
            // nothing is returned.
            if (fields.Length != fieldNames.Length)
            {
                throw new Exception("Field count must match header count.");
            }

            // Json opener.
            stringBuilder.Append("{");

            for (int j = 0; j < fields.Length; ++j)
            {
                // Json key.
                stringBuilder.Append(Json.Serialize(fieldNames[j]) + ":");

                // Json value.
                int m_int = 0;
                float m_float = 0f;
                bool m_bool = false;
                // Values that parse as an integer, a finite float or a bool are written unquoted
                // and lowercased, so True becomes true and 1E5 becomes 1e5. Everything else is
                // written as a JSON string. NaN and Infinity stay strings because JSON has no
                // literal for them.
                if (int.TryParse(fields[j], System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out m_int) ||
                    (float.TryParse(fields[j], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m_float) && !float.IsNaN(m_float) && !float.IsInfinity(m_float)) ||
                    bool.TryParse(fields[j], out m_bool))
                {
                    stringBuilder.Append(fields[j].ToLowerInvariant());
                }
                else
                {
                    stringBuilder.Append(Json.Serialize(fields[j]));
                }

                // Add comma if this isn't the last field.
                if (j < (fields.Length - 1))
                {
                    stringBuilder.Append(",");
                }
            }

            // Json closure.
            stringBuilder.Append("}");

            // Add comma if this isn't the last line.
            if (i < (lines.Length - 1))
            {
                stringBuilder.Append(",\n");
            }
        }

        // Close json array.
        stringBuilder.AppendLine("]");

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Does the same conversion as CsvToJson, with a tab as the separator.
    /// </summary>
    public static string TsvToJson(string value)
    {
        if (value == null) { return null; }

        // Split lines.
        string[] lines = value.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        if (lines.Length < 2)
        {
            throw new Exception("Must have header line.");
        }

        // Get field names.
        string[] fieldNames = SplitQuotedLine(lines[0], '\t');

        // Write the json objects to a StringBuilder.
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        // String array operator.
        stringBuilder.Append("[");

        // Output each line.
        for (int i = 1; i < (lines.Length); ++i)
        {
            // Get field values.
            string[] fields = SplitQuotedLine(lines[i], '\t');
            if (fields.Length != fieldNames.Length)
            {
                throw new Exception("Field count must match header count.");
            }

            // Json opener.
            stringBuilder.Append("{");

            for (int j = 0; j < fields.Length; ++j)
            {
                // Json key.
                stringBuilder.Append(Json.Serialize(fieldNames[j]) + ":");

                // Json value.
                int m_int = 0;
                float m_float = 0f;
                bool m_bool = false;
                // Uses the same typing rules as CsvToJson.
                if (int.TryParse(fields[j], System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture, out m_int) ||
                    (float.TryParse(fields[j], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out m_float) && !float.IsNaN(m_float) && !float.IsInfinity(m_float)) ||
                    bool.TryParse(fields[j], out m_bool))
                {
                    stringBuilder.Append(fields[j].ToLowerInvariant());
                }
                else
                {
                    stringBuilder.Append(Json.Serialize(fields[j]));
                }

                // Add comma if this isn't the last field.
                if (j < (fields.Length - 1))
                {
                    stringBuilder.Append(",");
                }
            }

            // Json closure.
            stringBuilder.Append("}");

            // Add comma if this isn't the last line.
            if (i < (lines.Length - 1))
            {
                stringBuilder.Append(",\n");
            }
        }

        // Close json array.
        stringBuilder.AppendLine("]");

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Splits one line on separator and honours double-quoted fields, where "" stands for one
    /// quote. Empty fields, including a trailing one, come back as empty strings. For example,
    /// a,"b,""c""" gives a and b,"c".
    /// </summary>
    public static string[] SplitQuotedLine(string value, char separator)
    {
        System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>();
        // The separator is placed into the pattern unescaped, so it must be a character with no
        // special meaning in a regex.
        System.Text.RegularExpressions.Regex regularExpression = new System.Text.RegularExpressions.Regex(string.Format("(?<=^|{0})(\"(?:[^\"]|\"\")*\"|[^{0}]*)", separator));
        foreach (System.Text.RegularExpressions.Match m in regularExpression.Matches(value))
        {
            // Stray \r characters are stripped. Only a field that both starts and ends with a
            // quote is unquoted.
            string field = m.Value.Replace("\r", string.Empty);
            if (field.Length > 1 && field[0] == '"' && field[field.Length - 1] == '"')
            {
                field = field.Substring(1, field.Length - 2).Replace("\"\"", "\"");
            }
            stringList.Add(field);
        }

        return stringList.ToArray();
    }

    public Dictionary<string, object> Data
    {
        get { return mData; }
    }

    public static object Deserialize(string jsonString)
    {
        if (jsonString == null) { return null; }
        return Json.Deserialize(jsonString);
    }

    public static string Serialize(object obj)
    {
        return Json.Serialize(obj);
    }

    public override string ToString()
    {
        if (mData == null) { return string.Empty; }
        return MiniJSON.Json.Serialize(mData);
    }

    #region Get
    public object Get(string name)
    {
        if (mData == null || !mData.ContainsKey(name))
        {
            return null;
        }
        return mData[name];
    }

    /// <summary>
    /// A missing key or null data gives default(T). A stored int, long, float or double is
    /// converted to the requested numeric type. Convert rounds halves to even and throws
    /// OverflowException when the value is out of range, so for int 2.5 gives 2 and 3.5 gives 4. A
    /// number requested as a string is formatted; any other mismatch, such as a number requested as
    /// a bool, gives default(T).
    /// </summary>
    private T GetValue<T>(string name)
    {
        object obj = Get(name);
        if (obj == null)
        {
            return default(T);
        }

        // An empty stored array yields an empty array of T's element type instead of default(T).
        if (typeof(Array).IsAssignableFrom(typeof(T)) && ((Array)obj).Length <= 0)
        {
            return (T)(object)new System.Collections.ArrayList().ToArray(typeof(T).GetElementType());
        }

        if (obj is float || obj is double || obj is int || obj is long)
        {
            if (typeof(T) == typeof(int) || typeof(T) == typeof(long))
            {
                if (obj is T)
                {
                    return (T)obj;
                }
                else if (typeof(T) == typeof(int))
                {
                    return (T)(object)System.Convert.ToInt32(obj);
                }
                else if (typeof(T) == typeof(long))
                {
                    return (T)(object)System.Convert.ToInt64(obj);
                }
            }
            else if (typeof(T) == typeof(float) || typeof(T) == typeof(double))
            {
                if (obj is T)
                {
                    return (T)obj;
                }
                else if (typeof(T) == typeof(float))
                {
                    return (T)(object)System.Convert.ToSingle(obj);
                }
                else if (typeof(T) == typeof(double))
                {
                    return (T)(object)System.Convert.ToDouble(obj);
                }
            }
            else if (typeof(T) == typeof(string))
            {
                return (T)(object)(string.Format("{0}", obj));
            }
        }
        else if (obj is T)
        {
            return (T)obj;
        }

        return default(T);
    }

    /// <summary>
    /// Follows the same rules, but defaultValue replaces default(T) both for a missing key and for
    /// a type mismatch.
    /// </summary>
    private T GetValue<T>(string name, T defaultValue)
    {
        object obj = Get(name);
        if (obj == null)
        {
            return defaultValue;
        }

        if (typeof(Array).IsAssignableFrom(typeof(T)) && ((Array)obj).Length <= 0)
        {
            return (T)(object)new System.Collections.ArrayList().ToArray(typeof(T).GetElementType());
        }

        if (obj is float || obj is double || obj is int || obj is long)
        {
            if (typeof(T) == typeof(int) || typeof(T) == typeof(long))
            {
                if (obj is T)
                {
                    return (T)obj;
                }
                else if (typeof(T) == typeof(int))
                {
                    return (T)(object)System.Convert.ToInt32(obj);
                }
                else if (typeof(T) == typeof(long))
                {
                    return (T)(object)System.Convert.ToInt64(obj);
                }
            }
            else if (typeof(T) == typeof(float) || typeof(T) == typeof(double))
            {
                if (obj is T)
                {
                    return (T)obj;
                }
                else if (typeof(T) == typeof(float))
                {
                    return (T)(object)System.Convert.ToSingle(obj);
                }
                else if (typeof(T) == typeof(double))
                {
                    return (T)(object)System.Convert.ToDouble(obj);
                }
            }
            else if (typeof(T) == typeof(string))
            {
                return (T)(object)(string.Format("{0}", obj));
            }
        }
        else if (obj is T)
        {
            return (T)obj;
        }

        return defaultValue;
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값 false 를 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>true 또는 false</returns>
    public bool GetBoolean(string name)
    {
        return GetValue<bool>(name);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값을 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <param name="defaultValue">기본값</param>
    /// <returns>true 또는 false</returns>
    public bool GetBoolean(string name, bool defaultValue)
    {
        return GetValue<bool>(name, defaultValue);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값 0 를 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>더블 형의 수치 값.</returns>
    public double GetDouble(string name)
    {
        return GetValue<double>(name);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값 0 를 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>float 값</returns>
    public float GetFloat(string name)
    {
        return GetValue<float>(name);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값을 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <param name="defaultValue">기본값</param>
    /// <returns>float 값</returns>
    public float GetFloat(string name, float defaultValue)
    {
        return GetValue<float>(name, defaultValue);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값 0 를 리턴합니다.
    /// 
    /// 32비트 정수 형을 가져옵니다.
    /// 
    /// 값 오버플로우에 주의 바랍니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>정수 값</returns>
    public int GetInt(string name)
    {
        return GetValue<int>(name);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값을 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <param name="defaultValue">기본값</param>
    /// <returns>정수 값</returns>
    public int GetInt(string name, int defaultValue)
    {
        return GetValue<int>(name, defaultValue);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값 0 를 리턴합니다.
    /// 
    /// 64비트 정수 형을 가져옵니다.
    /// 
    /// 값 오버플로우에 주의 바랍니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>64비트 정수 값</returns>
    public long GetLong(string name)
    {
        // Unlike GetValue, any non-numeric value gives 0. A double is rounded by Convert.ToInt64,
        // which throws when the value is out of range.
        object val = Get(name);
        if (!(val is int) && !(val is long) && !(val is float) && !(val is double))
        {
            return 0L;
        }

        return Convert.ToInt64(val);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값 null 을 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>문자열</returns>
    public string GetString(string name)
    {
        return GetValue<string>(name);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값을 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <param name="defaultValue">기본값</param>
    /// <returns>문자열</returns>
    public string GetString(string name, string defaultValue)
    {
        return GetValue<string>(name, defaultValue);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값을 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>값</returns>
    public DateTime GetDataTime(string name)
    {
        return GetValue<DateTime>(name);
    }

    /// <summary>
    /// 해당 이름에 해당하는 데이터가 없을 경우 기본값을 리턴합니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <param name="defaultValue">기본값</param>
    /// <returns>값</returns>
    public DateTime GetDataTime(string name, DateTime defaultValue)
    {
        return GetValue<DateTime>(name, defaultValue);
    }

    /// <summary>
    /// 하위 json object 의 key-value 를 가져옵니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>Json Object</returns>
    public JSONObject GetJSONObject(string name)
    {
        // The result shares the nested dictionary; it is not a copy.
        var d = GetValue<Dictionary<string, object>>(name);
        if (d == null)
        {
            return null;
        }

        JSONObject jd = new JSONObject(d);

        return jd;
    }

    /// <summary>
    /// A missing key, or a value that is not a list, gives null. Elements that neither match T nor
    /// convert to it are dropped, so the result can be shorter than the source. An integer element
    /// is dropped when T is float or double, and a fractional one when T is int or long.
    /// </summary>
    private List<T> GetList<T>(string name)
    {
        var l = GetValue<List<object>>(name);
        if (l != null)
        {
            List<T> retList = new List<T>();

            foreach (var o in l)
            {
                if (o is int || o is long)
                {
                    if (o is T)
                    {
                        retList.Add((T)o);
                    }
                    else if (typeof(T) == typeof(int))
                    {
                        retList.Add((T)(object)System.Convert.ToInt32(o));
                    }
                    else if (typeof(T) == typeof(long))
                    {
                        retList.Add((T)(object)System.Convert.ToInt64(o));
                    }
                }
                else if (o is float || o is double)
                {
                    if (o is T)
                    {
                        retList.Add((T)o);
                    }
                    else if (typeof(T) == typeof(float))
                    {
                        retList.Add((T)(object)System.Convert.ToSingle(o));
                    }
                    else if (typeof(T) == typeof(double))
                    {
                        retList.Add((T)(object)System.Convert.ToDouble(o));
                    }
                }
                else if (o is T)
                {
                    retList.Add((T)o);
                }
            }
            return retList;
        }

        return null;
    }

    public List<JSONObject> GetJSONList(string name)
    {
        var l = GetList<Dictionary<string, object>>(name);

        if (l == null)
        {
            return null;
        }

        // Each wrapper shares its element's dictionary.
        List<JSONObject> jl = new List<JSONObject>();

        for (int i = 0; i < l.Count; ++i)
        {
            jl.Add(new JSONObject(l[i]));
        }

        return jl;
    }

    /// <summary>
    /// 배열 값 타입이 다른 데이터 형식일 경우 해당 데이터 타입은 서비스에서 제공하지 않습니다. 
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>배열</returns>
    public List<bool> GetBooleanList(string name)
    {
        var l = GetList<bool>(name);

        return l;
    }

    /// <summary>
    /// 배열 값 타입이 다른 데이터 형식일 경우 해당 데이터 타입은 서비스에서 제공하지 않습니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>배열</returns>
    public List<double> GetDoubleList(string name)
    {
        var l = GetList<double>(name);

        return l;
    }

    /// <summary>
    /// 배열 값 타입이 다른 데이터 형식일 경우 해당 데이터 타입은 서비스에서 제공하지 않습니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>배열</returns>
    public List<int> GetIntList(string name)
    {
        var l = GetList<int>(name);

        return l;
    }

    /// <summary>
    /// 배열 값 타입이 다른 데이터 형식일 경우 해당 데이터 타입은 서비스에서 제공하지 않습니다.
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>배열</returns>
    public List<long> GetLongList(string name)
    {
        var l = GetList<long>(name);

        return l;
    }

    /// <summary>
    /// 배열 값 타입이 다른 데이터 형식일 경우 해당 데이터 타입은 서비스에서 제공하지 않습니다. 
    /// </summary>
    /// <param name="name">이름</param>
    /// <returns>배열</returns>
    public List<string> GetStringList(string name)
    {
        var l = GetList<string>(name);

        return l;
    }
    #endregion
}
