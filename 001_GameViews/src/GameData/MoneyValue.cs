/*
 * Represents an amount of money as a whole count of pence with 240 pence to the pound, stored in
 * one long that is the only JSON-serialized member. Equality, ordering and hashing all use that
 * pence count. Arithmetic with float or double converts the result back to whole pence by
 * truncating toward zero, and text output prints pounds and pence as £P/Dd.
 */
using System;
using GameData;
using Newtonsoft.Json;

namespace GameData
{
    [JsonObject(MemberSerialization.OptIn)]
    [Serializable]
    public struct MoneyValue
    {
        private MoneyValue(long pence)
        {
            m_valueInPence = pence;
        }

        /// <summary>
        /// 240 pence per pound, so £1 is ForPence(240).
        /// </summary>
        public static byte pencePerPound
        {
            get { return 240; }
        }

        public static MoneyValue zero
        {
            get { return ForPence(0); }
        }

        public static MoneyValue ForPounds(long pounds)
        {
            return ForPence(pounds * pencePerPound);
        }

        public static MoneyValue ForPounds(float pounds)
        {
            // The float is scaled to pence, then truncated by the float ForPence; £1.5 becomes 360
            // pence and £0.001 becomes 0.
            return ForPence(pounds * pencePerPound);
        }

        public static MoneyValue ForPence(long pence)
        {
            return new MoneyValue(pence);
        }

        public static MoneyValue ForPence(float pence)
        {
            // Truncates toward zero through an int cast; 2.9 pence becomes 2.
            return ForPence((int)pence);
        }

        public static MoneyValue ForPoundsAndPence(long pounds, short pence)
        {
            // The pence part is added as-is, so (2, 30) gives 510, and a pence part of 240 or more
            // carries into pounds.
            return ForPence(pounds * pencePerPound + pence);
        }

        public long pounds
        {
            // Integer division truncates toward zero: -300 pence gives -1 pound, with pencePart
            // -60.
            get { return pence / pencePerPound; }
        }

        public float poundsFloat
        {
            get { return (float)pence / (float)pencePerPound; }
        }

        public long pence
        {
            get { return m_valueInPence; }
        }

        public short pencePart
        {
            // Takes the sign of the total; ToString prints its absolute value.
            get { return (short)(pence % pencePerPound); }
        }

        public override bool Equals(System.Object obj)
        {
            return obj is MoneyValue ? (MoneyValue)obj == this : false;
        }

        public override string ToString()
        {
            // The sign shows on the pounds, or before a zero pound part; e.g. 1000 pence prints as
            // £4/40d and -50 pence as £-0/50d.
            return "£" + (pence < 0 && pounds == 0 ? "-" : "") + pounds.ToString() + "/" + UnityEngine.Mathf.Abs(pencePart).ToString() + "d";
        }

        /// <summary>
        /// The N0 format inserts the current culture's group separators into the pounds.
        /// </summary>
        public string ToStringWithCommas()
        {
            return "£" + (pence < 0 && pounds == 0 ? "-" : "") + string.Format("{0:N0}", pounds) + "/" + UnityEngine.Mathf.Abs(pencePart).ToString() + "d";
        }

        /// <summary>
        /// Interpolates through float and truncates to whole pence.
        /// </summary>
        public static MoneyValue Lerp(MoneyValue lhs, MoneyValue rhs, float alpha)
        {
            float lhsF = (float)lhs.pence;
            float rhsF = (float)rhs.pence;
            float lerp = UnityEngine.Mathf.Lerp(lhsF, rhsF, alpha);
            return ForPence((int)lerp);
        }

        public static MoneyValue Min(MoneyValue lhs, MoneyValue rhs)
        {
            return lhs <= rhs ? lhs : rhs;
        }

        public static MoneyValue Max(MoneyValue lhs, MoneyValue rhs)
        {
            return lhs >= rhs ? lhs : rhs;
        }

        public MoneyValue RoundToSignificantFigures(int numSignificantFigures)
        {
            // Rounding goes through an int cast of the pence count.
            return ForPence(Utils.Maths.RoundToSignificantFigures((int)pence, numSignificantFigures));
        }

        public override int GetHashCode()
        {
            // Hashes the same pence count that == compares, keeping hashing consistent with
            // equality.
            return pence.GetHashCode();
        }

        public static bool operator ==(MoneyValue lhs, MoneyValue rhs)
        {
            return lhs.pence == rhs.pence;
        }

        public static bool operator !=(MoneyValue lhs, MoneyValue rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(MoneyValue lhs, MoneyValue rhs)
        {
            return lhs.pence < rhs.pence;
        }

        public static bool operator <=(MoneyValue lhs, MoneyValue rhs)
        {
            return lhs.pence <= rhs.pence;
        }

        public static bool operator >=(MoneyValue lhs, MoneyValue rhs)
        {
            return lhs.pence >= rhs.pence;
        }

        public static bool operator >(MoneyValue lhs, MoneyValue rhs)
        {
            return lhs.pence > rhs.pence;
        }

        public static MoneyValue operator -(MoneyValue value)
        {
            return ForPence(-value.pence);
        }

        public static MoneyValue operator +(MoneyValue lhs, MoneyValue rhs)
        {
            return ForPence(lhs.pence + rhs.pence);
        }

        public static MoneyValue operator -(MoneyValue lhs, MoneyValue rhs)
        {
            return ForPence(lhs.pence - rhs.pence);
        }

        public static MoneyValue operator *(long lhs, MoneyValue rhs)
        {
            return ForPence(lhs * rhs.pence);
        }

        public static MoneyValue operator *(MoneyValue lhs, long rhs)
        {
            return ForPence(lhs.pence * rhs);
        }

        public static MoneyValue operator *(float lhs, MoneyValue rhs)
        {
            // Float and double products truncate toward zero, so 0.5 × 5 pence gives 2 pence.
            return ForPence((long)(lhs * rhs.pence));
        }

        public static MoneyValue operator *(MoneyValue lhs, float rhs)
        {
            return ForPence((long)(lhs.pence * rhs));
        }

        public static MoneyValue operator *(double lhs, MoneyValue rhs)
        {
            return ForPence((long)(lhs * rhs.pence));
        }

        public static MoneyValue operator *(MoneyValue lhs, double rhs)
        {
            return ForPence((long)(lhs.pence * rhs));
        }

        public static MoneyValue operator /(MoneyValue lhs, long rhs)
        {
            // Integer division truncates toward zero, and a zero divisor throws
            // DivideByZeroException.
            return ForPence(lhs.pence / rhs);
        }

        public static MoneyValue operator /(MoneyValue lhs, float rhs)
        {
            return ForPence((long)(lhs.pence / rhs));
        }

        public static MoneyValue operator /(MoneyValue lhs, double rhs)
        {
            return ForPence((long)(lhs.pence / rhs));
        }

        /// <summary>
        /// With MemberSerialization.OptIn, this field is the only JSON member.
        /// </summary>
        [JsonProperty]
        private long m_valueInPence;
    }
}
