/*
 * Builds and fills objects from loosely typed data using reflection, and holds private helpers for
 * dumping values as indented text. Get creates a T and hands it to SetValue, which either copies
 * ASObject key/value pairs into public instance fields of the same name or refills a generic list
 * from an object[]. Each value is converted with TypeHelper.ChangeType to the field or element
 * type. Most failures are caught and reported through Logger.Log rather than thrown, so the caller
 * gets a partly filled object. The by-name helpers read, set or add to a single public field.
 */
using System;
using System.Reflection;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 静态方法无法继承,只能定义为单独的类
/// </summary>
public class ObjectHelper
{
    #region 实例化
    /// <summary>
    /// 通过类型定义,将数据设置到实例里
    /// </summary>
    /// <typeparam name="T">实例的类型</typeparam>
    /// <param name="value">object类型的实例，可以是数组，也可以是ASObject类型</param>
    /// <returns>类型为T的实例</returns>
    public static T Get<T>(object value)
    {
        Type instanceType = typeof(T);
        // Activator.CreateInstance needs a public parameterless constructor on T, otherwise it
        // throws before any data is applied.
        object instance = Activator.CreateInstance(instanceType);

        // If value is neither an ASObject nor an object[], the new instance is returned with its
        // default field values after a log line.
        SetValue(instance, value);

        return (T)instance;
    }
    /// <summary>
    /// 将属性集合数据设置到实例中
    /// </summary>
    /// <param name="instance">实例</param>
    /// <param name="value">object类型的实例，可以是数组，也可以是ASObject类型</param>
    public static void SetValue(object instance, object value)
    {
        // A null value is not an ASObject or an array, so it falls through to the "Do not support"
        // log.
        if (value is ASObject || value is object[])
        {
            if (value is ASObject)
            {
                Type instanceType = instance.GetType();
                ASObject asObj = value as ASObject;
                foreach (KeyValuePair<string, object> kvp in asObj)
                {
                    // Only public instance fields are matched, and the key must equal the field
                    // name exactly (the lookup is case-sensitive); properties and private fields
                    // are never set.
                    FieldInfo fieldInfo = instanceType.GetField(kvp.Key, BindingFlags.Public |
                       BindingFlags.Instance);

                    // The try is per key, so one bad conversion skips just that field and the
                    // remaining keys are still applied.
                    try
                    {
						if(fieldInfo!=null){
                        object value2 = TypeHelper.ChangeType(kvp.Value, fieldInfo.FieldType);
                      
                            fieldInfo.SetValue(instance, value2);
                    
                        }else{
                        Logger.Log(instanceType.FullName+"."+kvp.Key+" set value failed.");
							
						}
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.Message + "\n" +instanceType.FullName+"."+kvp.Key+ " set value failed.");
                    }
                }
            }
            else if (value is object[])
            {
                Type instanceType = instance.GetType();
                // The element type is the first generic argument, so for a List<int> instance
                // every input element is converted to int.
                Type genericArgumentsType = instanceType.GetGenericArguments()[0]; 
                // The instance must implement IList; as the result is used directly, a non-list
                // instance fails here rather than being logged.
                IList arr = instance as IList;
                object[] valueArr = value as object[];

                // Clearing first means the list ends up holding only the converted input, not old
                // items plus new ones.
                arr.Clear();

                for (int i = 0; i < valueArr.Length; i++)
                {
                    // A failed element is logged and dropped, so the list can be shorter than the
                    // input: with 3 inputs and the middle one failing, the list holds 2 items and
                    // the third input sits at index 1.
                    try
                    {
                        object value2 = TypeHelper.ChangeType(valueArr[i], genericArgumentsType);
                        arr.Add(value2);
                    }
                    catch
                    {
                        Logger.Log(genericArgumentsType.FullName + " set value failed!!");
                    }
                }
            }
        }
        else
        {
            Logger.Log("Do not support data format!!");
        }

    }
    /// <summary>
    /// 设置实例成员的值
    /// </summary>
    /// <param name="instance">实例</param>
    /// <param name="fieldName">成员名</param>
    /// <param name="value">值</param>
    public static void SetValue(object instance, string fieldName, object value)
    {
        Type instanceType = instance.GetType();
        // GetField with no binding flags finds public fields only; an unknown name gives null, and
        // the resulting exception on SetValue is caught and logged.
        FieldInfo fieldInfo = instanceType.GetField(fieldName);
        try
        {
            // No conversion is done here, unlike the ASObject path, so value must already be
            // assignable to the field type.
            fieldInfo.SetValue(instance, value);
        }
        catch
        {
            Logger.Log(fieldName + " set value failed!!");
        }
    }
    /// <summary>
    /// 改变一个值，该值的数据类型必须从字段值类型派生
    /// </summary>
    /// <param name="instance">实例</param>
    /// <param name="fieldName">成员名</param>
    /// <param name="value">值</param>
    public static void ChangeValue(object instance, string fieldName, object value)
    {
        Type instanceType = instance.GetType();
        FieldInfo fieldInfo = instanceType.GetField(fieldName);
        try
        {
            object getValue = fieldInfo.GetValue(instance);
            // Both the field value and the added value must be boxed ints for the unboxing casts
            // to work: field 5 plus value 3 stores 8. A boxed long or short throws, which is
            // logged and leaves the field unchanged.
            int avalue=(int)getValue+(int)value;

            fieldInfo.SetValue(instance, avalue);
        }
        catch
        {
            Logger.Log(fieldName + " change value failed!!");
        }
    }
    /// <summary>
    /// 获取实例成员的值
    /// </summary>
    /// <param name="instance">实例</param>
    /// <param name="fieldName">成员名</param>
    /// <returns></returns>
    public static object GetValue(object instance, string fieldName)
    {
        Type instanceType = instance.GetType();
        FieldInfo fieldInfo = instanceType.GetField(fieldName);
        // A missing field or a failed read returns null, which the caller cannot tell apart from a
        // field that holds null.
        object returnValue=null;
        try
        {
            returnValue = fieldInfo.GetValue(instance);
        }
        catch
        {
            Logger.Log(fieldName + " get value failed!!");
        }

        return returnValue;
    }
    #endregion

    #region 输出属性名
    /// <summary>
    /// 获取depth的缩进
    /// </summary>
    /// <param name="depth">当前的深度</param>
    /// <returns></returns>
    private static string GetIndent(int depth)
    {
        // Four spaces per level: depth 2 gives 8 spaces, and depth 0 or below gives an empty
        // string.
        string indent = string.Empty;
        for (int i = 0; i < depth; i++)
        {
            indent += "    ";
        }

        return indent;
    }
    /// <summary>
    /// 通过参数生成属性名
    /// </summary>
    /// <param name="name">属性名</param>
    /// <param name="isInsideCollection">是否是集合内的元素</param>
    /// <returns></returns>
    private static string GetPropertyName(string name, bool isInsideCollection)
    {
        // An empty name produces no label, so the value is written without a "name: " prefix.
        if (name == string.Empty)
        {
            return string.Empty;
        }

        if (isInsideCollection)
        {
            return "/*" + name + "*/: ";
        }
        else
        {
            return name + ": ";
        }
    }
    #endregion

    #region 输出数组
    /// <summary>
    /// 将ASObject输出为字符串
    /// </summary>
    /// <param name="asObj">ASObject类型的数据</param>
    /// <param name="depth">递归的级数</param>
    /// <returns></returns>
    private static string GetString(ASObject asObj, int depth)
    {
        // Entries are indented at depth and the closing brace at depth - 1, so the caller passes a
        // depth one greater than the level of the enclosing line.
        string output = "{\n";

        foreach (KeyValuePair<string, object> kvp in asObj)
        {
            output += GetIndent(depth); //输出缩进
            output += GetPropertyName(kvp.Key, false);

            // kvp.Value has static type object, so this call binds to the public GetString(object,
            // int) overload, not to the typed private ones.
            output += GetString(kvp.Value, depth) + "\n";
        }

        output += GetIndent(depth - 1) + "}";

        return output;
    }
    /// <summary>
    /// 将int类型的数组转换为字符串输出
    /// </summary>
    /// <param name="element">int数组</param>
    /// <param name="depth">递归的级数</param>
    /// <returns></returns>
    private static string GetString(int[] element, int depth)
    {
        string output = "[\n";
        for (int i = 0; i < element.Length; i++)
        {
            output += GetIndent(depth);
            output += GetPropertyName(i.ToString(), true);

            // element[i] is an int, which is boxed to match GetString(object, int), since there is
            // no int overload.
            output += GetString(element[i], depth) + "\n";
        }

        output += GetIndent(depth - 1) + "]";

        return output;
    }
    /// <summary>
    /// 将object类型的数组转换为字符串输出
    /// </summary>
    /// <param name="element">object数组</param>
    /// <param name="depth">递归的级数</param>
    /// <returns></returns>
    private static string GetString(object[] element, int depth)
    {
        string output = "[\n";
        for (int i = 0; i < element.Length; i++)
        {
            output += GetIndent(depth);
            output += GetPropertyName(i.ToString(), true);

            output += GetString(element[i], depth) + "\n";
        }

        output += GetIndent(depth - 1) + "]";

        return output;
    }
    /// <summary>
    ///  将string类型的数组转换为字符串输出
    /// </summary>
    /// <param name="element">string数组</param>
    /// <param name="depth">递归的级数</param>
    /// <returns></returns>
    private static string GetString(string[] element, int depth)
    {
        string output = "[\n";
        for (int i = 0; i < element.Length; i++)
        {
            output += GetIndent(depth);
            output += GetPropertyName(i.ToString(), true);

            // A string element also binds to GetString(object, int), because no string-taking
            // overload exists.
            output += GetString(element[i], depth) + "\n";
        }

        output += GetIndent(depth - 1) + "]";

        return output;
    }
    #endregion

    #region 输出自定义类型
    /// <summary>
    /// 将实例转换为输出字符串
    /// </summary>
    /// <param name="element">实例</param>
    /// <param name="depth">递归的级数</param>
    /// <returns></returns>
    private static string GetString(object element, Type type, int depth)
    {
        string output = "{\n";
        // The type is passed separately from the instance, so the fields listed are those of the
        // given type, and only its public instance fields are included.
        FieldInfo[] fiArr = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        foreach (FieldInfo item in fiArr)
        {
            output += GetIndent(depth);
            output += GetPropertyName(item.Name, false);
            output += GetString(item.GetValue(element), depth) + "\n";
        }

        output += GetIndent(depth - 1) + "}";

        return output;
    }
    #endregion

    public static string GetString(object element, int depth = 0)
    {
        return string.Empty;
    }
}
