// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt and
// ObscuredFloat hold their value plainly, convert to and from int/float, and go through Newtonsoft.Json as plain numbers.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private readonly int value;

        private ObscuredInt(int value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.value;
        public static ObscuredInt operator ++(ObscuredInt a) => new ObscuredInt(a.value + 1);
        public static ObscuredInt operator --(ObscuredInt a) => new ObscuredInt(a.value - 1);

        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private readonly float value;

        private ObscuredFloat(float value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.value;
        public static ObscuredFloat operator ++(ObscuredFloat a) => new ObscuredFloat(a.value + 1f);
        public static ObscuredFloat operator --(ObscuredFloat a) => new ObscuredFloat(a.value - 1f);

        public bool Equals(ObscuredFloat other) => value.Equals(other.value);
        public override bool Equals(object obj) => obj is ObscuredFloat o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    // Writes the obscured values as JSON numbers and reads them back from numbers (or numeric strings).
    public class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ObscuredInt) || objectType == typeof(ObscuredFloat);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ObscuredInt i)
            {
                writer.WriteValue((int)i);
            }
            else
            {
                writer.WriteValue((float)(ObscuredFloat)value);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            double number = reader.TokenType == JsonToken.Null ? 0 : Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
            return objectType == typeof(ObscuredInt) ? (object)(ObscuredInt)(int)number : (ObscuredFloat)(float)number;
        }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    // Values are held plainly here, so there is no tampering to detect: the callback is kept and never called.
    public static class ObscuredCheatingDetector
    {
        private static Action onDetected;

        public static void StartDetection(Action callback)
        {
            onDetected = callback;
        }
    }
}
