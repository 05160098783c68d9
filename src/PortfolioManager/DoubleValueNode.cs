/*
 * Holds a double inside the ValueNode hierarchy under kind code 2 and exposes it both as a typed
 * and a boxed value. It also clones itself, and it copies from other nodes by switching on their
 * kind code and reading each through the matching typed getter. CopyFrom is the conversion path:
 * it takes the source's value type first, then widens the source number to double or throws for
 * kinds it does not accept.
 */
using System;
using System.Runtime.CompilerServices;

    internal sealed class DoubleValueNode : ValueNode
    {
        public double GetDouble()
        {
            return this.value;
        }

        public void SetValue(double newValue)
        {
            this.value = newValue;
        }

        [SpecialName]
        public override object GetValue()
        {
            return this.GetDouble();
        }

        [SpecialName]
        public override void SetValue(object value)
        {
            this.SetValue(Convert.ToDouble(value));
        }

        public override ValueNode Clone()
        {
            // The clone is a separate node carrying the same number and value type, so later
            // changes to either node leave the other alone.
            DoubleValueNode clone = new DoubleValueNode();
            clone.SetValue(this.value);
            clone.SetValueType(this.GetValueType());
            return clone;
        }

        [SpecialName]
        public override int GetKind()
        {
            return 2;
        }

        public override ValueNode CopyFrom(ValueNode source)
        {
            // The value type is copied before the switch, so a rejected kind throws after this
            // node already carries the source's value type but still holds its old number.
            this.SetValueType(source.GetValueType());
            switch (source.GetKind())
            {
                case 2:
                    this.SetValue(((DoubleValueNode)source).GetDouble());
                    break;
                case 3:
                case 4:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 19:
                default:
                    // The listed kinds and any unlisted kind land here and throw
                    // ArgumentOutOfRangeException; kind 2 is the only one copied without a
                    // conversion.
                    throw new ArgumentOutOfRangeException();
                case 5:
                    // Values above 2^53 round when widened, so 9007199254740993 is stored as
                    // 9007199254740992.
                    this.SetValue(((UnsignedLongValue)source).GetULong());
                    break;
                case 6:
                    this.SetValue(((Int64Value)source).GetLong());
                    break;
                case 7:
                    this.SetValue(((ByteValue)source).GetByte());
                    break;
                case 8:
                    this.SetValue(((SingleValue)source).GetFloat());
                    break;
                case 16:
                    this.SetValue((double)((ArraySource)source).GetRawValue());
                    break;
                case 17:
                    this.SetValue(((CharValue)source).GetSByte());
                    break;
                case 18:
                    this.SetValue(((UShortValue)source).GetUShort());
                    break;
                case 20:
                    this.SetValue(((Int16Value)source).GetShort());
                    break;
                case 21:
                    this.SetValue(((IntegerValue)source).GetInt());
                    break;
                case 22:
                    this.SetValue(((UnsignedIntegerValue)source).GetUInt());
                    break;
            }
            return this;
        }

        private double value;
    }
