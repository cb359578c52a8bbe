using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

public static partial class Utils
{
    /// <summary>
    /// Saving and loading through Json.NET. A value is stored under a key of a JToken: types that
    /// implement ICustomSave write and read their own entries (and are filled in place on load when
    /// an instance exists), anything else is serialised whole. DoSave/DoLoad turn a value into BSON
    /// bytes and back; the ...UserData variants keep those bytes in Utils.UserData.
    /// </summary>
    public static class Save
    {
        public enum Operation
        {
            Save,
            Load
        }

        public interface ICustomSave
        {
            void OnSaveOrLoad(ref JToken saveData, Operation operation);
        }

        const string kRootKey = "data";
        const string kDescriptionKey = "Description";

        static readonly JsonSerializer _serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            // Values typed as interfaces (IJourneyInfo, IIncident, ...) keep their concrete type.
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        // Entries of a JToken

        public static void DoSaveFor<T>(T value, JToken saveData, string key)
        {
            saveData[key] = ToToken(value);
        }

        /// <summary>
        /// Leaves value as it is when the key is absent.
        /// </summary>
        public static void DoLoadFor<T>(ref T value, JToken saveData, string key)
        {
            JToken token = saveData[key];
            if (token == null)
                return;
            value = FromToken(token, value);
        }

        public static T DoLoadFor<T>(JToken saveData, string key)
        {
            T value = default(T);
            DoLoadFor(ref value, saveData, key);
            return value;
        }

        public static void DoSaveOrLoadFor<T>(ref T value, JToken saveData, string key, Operation operation)
        {
            if (operation == Operation.Save)
                DoSaveFor(value, saveData, key);
            else
                DoLoadFor(ref value, saveData, key);
        }

        public static T DoSaveOrLoadFor<T>(T value, JToken saveData, string key, Operation operation)
        {
            DoSaveOrLoadFor(ref value, saveData, key, operation);
            return value;
        }

        // Whole values as bytes

        public static byte[] DoSave<T>(T value)
        {
            var root = new JObject();
            DoSaveFor(value, root, kRootKey);

            using (var stream = new MemoryStream())
            {
                using (var writer = new BsonWriter(stream))
                {
                    root.WriteTo(writer);
                }
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A type that implements ICustomSave is created with its parameterless constructor, then
        /// loads its own entries.
        /// </summary>
        public static T DoLoad<T>(byte[] data)
        {
            T value = default(T);
            DoLoadToInstance(ref value, data);
            return value;
        }

        public static void DoLoadToInstance<T>(ref T value, byte[] data)
        {
            DoLoadFor(ref value, ReadRoot(data), kRootKey);
        }

        // Whole values in Utils.UserData

        public static void DoSaveToUserData<T>(string location, T value)
        {
            UserData.WriteBytes(location, DoSave(value));
        }

        public static T DoLoadFromUserData<T>(string location)
        {
            return DoLoad<T>(UserData.ReadBytes(location));
        }

        public static void DoLoadFromUserDataToInstance<T>(T value, string location)
        {
            DoLoadToInstance(ref value, UserData.ReadBytes(location));
        }

        /// <summary>
        /// The "Description" entry of a saved ICustomSave value, or null if it has none or the entry
        /// is missing or can't be read.
        /// </summary>
        public static string DoLoadDescriptionFromUserData(string location)
        {
            try
            {
                var data = ReadRoot(UserData.ReadBytes(location))[kRootKey] as JObject;
                var description = data != null ? data[kDescriptionKey] : null;
                return description != null ? (string)description : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Implementation

        static JToken ToToken<T>(T value)
        {
            if (value == null)
                return JValue.CreateNull();

            var customSave = value as ICustomSave;
            if (customSave != null)
            {
                JToken token = new JObject();
                customSave.OnSaveOrLoad(ref token, Operation.Save);
                return token;
            }

            using (var writer = new JTokenWriter())
            {
                _serializer.Serialize(writer, value, typeof(T));
                return writer.Token;
            }
        }

        static T FromToken<T>(JToken token, T existing)
        {
            if (token.Type == JTokenType.Null)
                return default(T);

            if (existing == null && typeof(ICustomSave).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                existing = (T)Activator.CreateInstance(typeof(T), true);

            var customSave = existing as ICustomSave;
            if (customSave != null)
            {
                customSave.OnSaveOrLoad(ref token, Operation.Load);
                return existing;
            }

            return token.ToObject<T>(_serializer);
        }

        static JObject ReadRoot(byte[] data)
        {
            using (var reader = new BsonReader(new MemoryStream(data)))
            {
                return (JObject)JToken.ReadFrom(reader);
            }
        }
    }
}
