// Stands in for UnitySerializer (Serialization.UnitySerializer, [SerializeAll]): hands on to Newtonsoft.Json, all fields, concrete types kept.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// The attribute does nothing in this stub: the resolver below writes every instance field of every
/// type, marked or not, and no properties. UnitySerializer writes public fields and properties, and
/// takes private fields as well only for types marked with this attribute.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
public class SerializeAllAttribute : Attribute { }

namespace Serialization
{
    public static class UnitySerializer
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ContractResolver = new AllFieldsResolver(),
        };

        public static byte[] Serialize(object item) { return Encoding.UTF8.GetBytes(JSONSerialize(item)); }
        public static T Deserialize<T>(byte[] data) { return JSONDeserialize<T>(Encoding.UTF8.GetString(data)); }
        public static string JSONSerialize(object item) { return JsonConvert.SerializeObject(item, typeof(object), settings); }
        public static T JSONDeserialize<T>(string data) { return JsonSerializer.Create(settings).Deserialize<T>(new IntReader(data)); }

        // A whole number read into an object (message data such as a card's task) is an int again when it fits, as it was sent.
        class IntReader : JsonTextReader
        {
            public IntReader(string data) : base(new System.IO.StringReader(data)) { }
            public override bool Read()
            {
                bool read = base.Read();
                if (Value is long l && l >= int.MinValue && l <= int.MaxValue) SetToken(JsonToken.Integer, (int)l);
                return read;
            }
        }

        // Every instance field, public or private, inherited too; no properties. Delegates and
        // scene objects (UnityEngine.Object) are not data and are left out.
        class AllFieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization ms)
            {
                var props = new List<JsonProperty>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) continue;
                        JsonProperty p = CreateProperty(f, ms);
                        p.Readable = p.Writable = true;
                        if (props.Exists(q => q.PropertyName == p.PropertyName)) p.PropertyName = t.Name + "." + f.Name;
                        props.Add(p);
                    }
                return props;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                JsonObjectContract c = base.CreateObjectContract(type);
                if (c.DefaultCreator == null && !type.IsAbstract && !type.IsInterface)
                {
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                    c.DefaultCreatorNonPublic = false;
                }
                return c;
            }
        }
    }
}
