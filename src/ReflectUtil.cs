/*
 * Thin wrappers over .NET reflection that create objects, build generic List and Dictionary
 * instances from runtime types, read and write fields, convert arguments, and invoke methods and
 * delegates by name. Failures pass straight through: a missing field in the setters or a missing
 * method in the invokers surfaces as a NullReferenceException, while GetType and the GetField
 * overloads return null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class ReflectUtil
{
    private static readonly Type _listType = typeof(List<>);

    private static readonly Type _dictionaryType = typeof(Dictionary<,>);

    /// <summary>
    /// Returns null instead of throwing when the name does not resolve; types outside the calling
    /// assembly and the core library need an assembly-qualified name.
    /// </summary>
    public static Type GetType(string typeName)
    {
        return Type.GetType(typeName, false);
    }

    public static Type GetInstanceType(object instance)
    {
        if (instance == null)
        {
            return null;
        }
        return instance.GetType();
    }

    /// <summary>
    /// Activator picks the constructor that matches the runtime types of args.
    /// </summary>
    public static object CreateInstance(Type type, params object[] args)
    {
        return Activator.CreateInstance(type, args);
    }

    /// <summary>
    /// Example: MakeList(typeof(int)) returns an empty List&lt;int&gt; typed as object.
    /// </summary>
    public static object MakeList(Type elementType)
    {
        return Activator.CreateInstance(_listType.MakeGenericType(elementType));
    }

    public static object MakeDictionary(Type keyType, Type valueType)
    {
        return Activator.CreateInstance(_dictionaryType.MakeGenericType(keyType, valueType));
    }

    public static object MakeEnum(Type type, string value)
    {
        // Case-sensitive; throws ArgumentException for a name that is not a member of the enum.
        return Enum.Parse(type, value);
    }

    public static void SetField(object instance, string fieldName, object value)
    {
        var type = instance.GetType();
        // The one-argument lookup finds public fields only, static or instance.
        var field = type.GetField(fieldName);
        field.SetValue(instance, value);
    }

    public static void SetFields(object instance, string[] fieldNames, object[] values)
    {
        var type = instance.GetType();
        // Pairs names and values by index, so values must be at least as long as fieldNames;
        // fields set before a failure stay set.
        for (var i = 0; i < fieldNames.Length; i++)
        {
            var field = type.GetField(fieldNames[i]);
            field.SetValue(instance, values[i]);
        }
    }

    public static object GetField(object instance, string fieldName)
    {
        var type = instance.GetType();
        var field = type.GetField(fieldName, BindingFlags.Instance |
                                             BindingFlags.NonPublic |
                                             BindingFlags.Public);
        return field == null ? null : field.GetValue(instance);
    }

    /// <summary>
    /// Also finds static fields, for which instance may be null. Searching a given type can reach a
    /// private field declared on a base class, which the instance-type overload cannot.
    /// </summary>
    public static object GetField(Type type, object instance, string fieldName)
    {
        var field = type.GetField(fieldName, BindingFlags.Static | BindingFlags.Instance |
                                             BindingFlags.Public |
                                             BindingFlags.NonPublic);
        return field == null ? null : field.GetValue(instance);
    }

    public static object[] ChangeTypes(Type[] types, object[] values)
    {
        var converted = new object[values.Length];
        for (var i = 0; i < values.Length; i++)
        {
            // Values must be IConvertible; for example, the string "3" with typeof(int) becomes 3.
            converted[i] = Convert.ChangeType(values[i], types[i]);
        }
        return converted;
    }

    public static object Invoke(Type type, object instance, string methodName, Type[] argTypes, object[] args)
    {
        // Null arrays stand for no arguments, so the lookup matches the parameterless overload.
        argTypes = argTypes ?? new Type[0];
        args = args ?? new object[0];
        var bindingFlags = BindingFlags.Static |
                           BindingFlags.Instance |
                           BindingFlags.NonPublic |
                           BindingFlags.Public |
                           BindingFlags.FlattenHierarchy;
        // Exact parameter types select a single overload; static methods take a null instance.
        var method = type.GetMethod(methodName, bindingFlags, null, argTypes, null);
        return method.Invoke(instance, args);
    }

    public static object InvokeInstance(object instance, string methodName, Type[] argTypes, object[] args)
    {
        argTypes = argTypes ?? new Type[0];
        args = args ?? new object[0];
        var flags = BindingFlags.Static |
                    BindingFlags.Instance |
                    BindingFlags.NonPublic |
                    BindingFlags.Public |
                    BindingFlags.FlattenHierarchy;
        // Uses the runtime type, so private methods declared only on a base class are not found.
        var type = instance.GetType();
        var method = type.GetMethod(methodName, flags, null, argTypes, null);
        return method.Invoke(instance, args);
    }

    public static object InvokeDelegate(Delegate delegateInstance, object[] args)
    {
        return delegateInstance.DynamicInvoke(args);
    }
}
