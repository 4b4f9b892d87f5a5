using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ru.melvanor.utils {
    /// <summary>
    /// A string-valued enum: the values are the static instances declared on the type.
    /// </summary>
    public class StringEnum {
        public readonly String value;

        public StringEnum(String val) {
            value = val;
        }

        public static List<StringEnum> GetAll(Type type) {
            return type.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => f.GetValue(null))
                .OfType<StringEnum>()
                .ToList();
        }

        public override String ToString() {
            return value;
        }
    }
}
