/*
 * Exposes the public fields of whatever subclass is created, found by reflection through
 * GetType(), as ResourceHandle2 values. Field names are captured once in the constructor, while
 * values are read fresh on each call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

internal class ReflectiveModel
{
    private readonly string[] fieldNames;

    public ReflectiveModel()
    {
        FieldInfo[] fields = GetType().GetFields();
        fieldNames = new string[fields.Length];
        for (int i = 0; i < fields.Length; i++)
        {
            fieldNames[i] = fields[i].Name;
        }
    }

    public ResourceHandle2 GetFieldValue(string name)
    {
        foreach (FieldInfo field in GetType().GetFields())
        {
            if (field.Name == name)
            {
                // A null field value comes back as null, the same as when no field matches; a
                // value that is not a ResourceHandle2 makes the cast throw.
                return (ResourceHandle2)field.GetValue(this);
            }
        }
        return null;
    }

    public string[] GetFieldNames()
    {
        return fieldNames;
    }

    public ResourceHandle2[] GetAllFields()
    {
        return EnumerateFields().ToArray();
    }

    public IEnumerable<ResourceHandle2> EnumerateFields()
    {
        return GetType().GetFields().Select(field => (ResourceHandle2)field.GetValue(this));
    }
}
