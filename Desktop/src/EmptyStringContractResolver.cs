/*
 * Serializes with camelCase property names and writes a null string property as an empty string,
 * unless that property is set to ignore nulls. It does this by wrapping the property's own value
 * provider and changing only the reads made during serialization.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

internal class EmptyStringContractResolver : CamelCasePropertyNamesContractResolver
{
    protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
    {
        JsonProperty property = base.CreateProperty(member, memberSerialization);
        if (property.PropertyType == typeof(string))
        {
            // An unset NullValueHandling counts as not Ignore, since GetValueOrDefault yields
            // Include.
            if (property.NullValueHandling.GetValueOrDefault() != NullValueHandling.Ignore)
            {
                property.ValueProvider = new EmptyStringValueProvider(property.ValueProvider);
            }
        }
        return property;
    }

    private sealed class EmptyStringValueProvider : IValueProvider
    {
        private IValueProvider innerProvider;
        public EmptyStringValueProvider(IValueProvider provider)
        {
            if (provider == null)
            {
                throw new ArgumentNullException(StringResolver.GetString(1490401416));
            }
            innerProvider = provider;
        }
        public object GetValue(object target)
        {
            object value;
            value = innerProvider.GetValue(target);
            // Only null is replaced; any non-null string passes through unchanged.
            if (value == null)
            {
                value = string.Empty;
            }
            return value;
        }
        public void SetValue(object target, object value)
        {
            // Writes pass through unchanged, so deserializing a null still stores null.
            innerProvider.SetValue(target, value);
        }
    }
}
