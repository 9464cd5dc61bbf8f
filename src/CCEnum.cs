using System;
using System.Reflection;

/// <summary>
/// Names of a member in resource paths and keys, when they differ from the lower-case member name
/// (Glasses is "glass"). Get(member, i) returns the i-th name.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class CCEnumAttribute : Attribute
{
    public string[] Names;

    public CCEnumAttribute(params string[] names)
    {
        Names = names;
    }
}

public static class CCEnum
{
    /// <summary>
    /// The member's name as resource paths and record keys spell it: the name given in its
    /// CCEnum attribute, otherwise the member name in lower case.
    /// </summary>
    public static string Get(this Enum e, int index = 0)
    {
        string name = e.ToString();
        FieldInfo field = e.GetType().GetField(name);
        CCEnumAttribute attribute = field == null ? null : field.GetCustomAttribute<CCEnumAttribute>();
        if (attribute != null && index < attribute.Names.Length)
            return attribute.Names[index];
        return name.ToLower();
    }
}
