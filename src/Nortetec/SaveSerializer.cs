/*
 * Writes objects with BinaryFormatter and reads them back through a binder that only resolves
 * types reachable from the requested type. The binder is built for each DeSerialize call from
 * typeof(T) and walks array elements, generic arguments, dictionary helpers and serialized fields,
 * collecting each type once.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Nortetec
{
    public class SaveSerializer : ISerializer
    {
        public void Serialize<T>(Stream stream, T data)
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(stream, data);
        }

        public T DeSerialize<T>(Stream stream)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Each call gets a fresh binder, so the allowed set depends only on T.
            bf.Binder = new SavedTypesBinder(typeof(T));
            return ((T) (bf.Deserialize(stream)));
        }

        /// <summary>
        /// Binds only the saved type and the types its fields hold (with a dictionary's pairs and
        /// default comparer), so a save file can't make any other type.
        /// </summary>
        class SavedTypesBinder : SerializationBinder
        {
            /// <summary>
            /// Types already walked; a type met again is skipped, which also ends recursion on
            /// types that refer to themselves.
            /// </summary>
            readonly HashSet<Type> allowed = new HashSet<Type>();

            public SavedTypesBinder(Type saved)
            {
                Allow(saved);
            }

            void Allow(Type type)
            {
                if (type == null || !allowed.Add(type))
                    return;
                // GetElementType returns null unless the type is an array, pointer or by-ref type,
                // and the null check above absorbs that.
                Allow(type.GetElementType());
                foreach (Type argument in type.GetGenericArguments())
                    Allow(argument);
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
                {
                    // Example: for Dictionary<string, int> this also allows KeyValuePair<string,
                    // int> and the runtime type of EqualityComparer<string>.Default.
                    Allow(typeof(KeyValuePair<,>).MakeGenericType(type.GetGenericArguments()));
                    object comparer = typeof(EqualityComparer<>).MakeGenericType(type.GetGenericArguments()[0]).GetProperty("Default").GetValue(null, null);
                    Allow(comparer.GetType());
                }
                // A field whose value is a subclass of its declared type is rejected unless that
                // subclass is reached some other way.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!field.IsNotSerialized)
                        Allow(field.FieldType);
            }

            /// <summary>
            /// Matching uses the full type name only and ignores the assembly name; an unlisted
            /// name throws SerializationException, which stops the read.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                foreach (Type type in allowed)
                    if (type.FullName == typeName)
                        return type;
                throw new SerializationException("A save may not hold " + typeName);
            }
        }
    }
}
