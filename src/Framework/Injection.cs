using System;
using System.Collections.Generic;
using System.Reflection;

namespace Injection {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class Inject : Attribute {
    }

    /// <summary>
    /// Holds one instance a type and fills the [Inject] fields of an object with them.
    /// </summary>
    public sealed class Injector {
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void Bind<T>(T instance) => _instances[typeof(T)] = instance;

        public void Inject(object target) {
            foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (field.IsDefined(typeof(Inject))) {
                    field.SetValue(target, _instances[field.FieldType]);
                }
            }
        }
    }
}
