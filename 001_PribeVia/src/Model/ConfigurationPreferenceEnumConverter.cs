/*
 * Reads a JSON enum value, turning an empty, whitespace or null token into
 * ConfigurationPreference.User; other values get StringEnumConverter's normal name-to-enum
 * conversion.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace HeadSetupProUI.Model
{
    public class ConfigurationPreferenceEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            #region Validation
            // The null-conditional call gives null for a null token value, so that case also
            // returns User.
            if (String.IsNullOrWhiteSpace(reader.Value?.ToString()))
            {
                return ConfigurationPreference.User;
            }
            #endregion

            return base.ReadJson(reader, objectType, existingValue, serializer);

        }


    }
}
