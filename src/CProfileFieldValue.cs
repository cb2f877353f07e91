/*
 * Stores one profile field as a key, a typed value and a display string. The value is limited to
 * bool, short, int, double, DateTime or string, and it matches its EProfileFieldValueType tag.
 * SetValue either unboxes the value to a type the caller gives or picks the type from the value's
 * runtime type, and CopyFrom repeats the same casts. A null value is accepted only with a type, so
 * a typed null still differs from an unset field, whose Type is null.
 */
using System;

namespace DuplicateRemover 
{
    class CProfileFieldValue
    {
        public string Key { get; set; }
        public string KeyNoPrefix
        {
            // Any exception from the Props.GetProperty lookup yields null, so IsValid becomes
            // false instead of throwing.
            get { try { return Key == null ? null : Props.GetProperty(Key, false).KeyNoPrefix; } catch { return null; } }
        }
        public EProfileFieldValueType? Type { get; private set; }
        public object Value { get; private set; }
        public string DisplayValue { get; set; }

        public CProfileFieldValue()
        {
            Clear();
        }

        /// <summary>
        /// Type is always copied, so a typed null in the source stays typed here.
        /// </summary>
        public void CopyFrom(CProfileFieldValue other)
        {
            Key = other.Key;
            Type = other.Type;
            // Value is reset first. If the source has no value, no type or an unknown type, this
            // instance ends with a null Value even though Type was copied.
            Value = null;
            DisplayValue = other.DisplayValue;

            if(other.Value != null && other.Type != null)
            {
                switch(other.Type.Value)
                {
                    case EProfileFieldValueType.ptBoolean:
                        Value = (bool)other.Value;
                        break;
                    case EProfileFieldValueType.ptShort:
                        Value = (short)other.Value;
                        break;
                    case EProfileFieldValueType.ptLong:
                        // ptLong is stored as a 32-bit int, and unboxing a boxed long here would
                        // throw InvalidCastException.
                        Value = (int)other.Value;
                        break;
                    case EProfileFieldValueType.ptDouble:
                        Value = (double)other.Value;
                        break;
                    case EProfileFieldValueType.ptDateTime:
                        Value = (DateTime)other.Value;
                        break;
                    case EProfileFieldValueType.ptString:
                        Value = (string)other.Value;
                        break;
                    default:
                        // An unknown type goes only to Globals.Log.Assert and does not throw, so
                        // Value stays null.
                        Globals.Log.Assert(false, "CProfileFieldValue.CopyFrom", other.Type.Value.ToString());
                        break;
                }
            }                        
        }

        public void Clear()
        {
            Key = null;
            Value = null;
            Type = null;
            DisplayValue = null;
        }

        public bool IsValid
        {
            get { return !String.IsNullOrEmpty(KeyNoPrefix) && Type != null; }
        }
        
        public override string ToString()
        {            
            // An instance with no key, value or type prints as null. Key "Size" with ptLong,
            // display "10" and value 10 prints Size(ptLong) = "10"(10).
            return String.IsNullOrEmpty(Key) && Value == null && Type == null ? "null" :
                String.Format("{0}({1}) = \"{2}\"({3})", String.IsNullOrEmpty(Key) ? "null" : Key, Type == null ? "null" : Type.ToString(),
                DisplayValue == null ? "" : DisplayValue, Value == null ? "null" : Value.ToString());            
        }
        
        public void SetValue(object value)
        {
            SetValueEx(value, null);
        }
        
        public void SetValue(object value, EProfileFieldValueType eType)
        {
            SetValueEx(value, eType);
        }
        
        private void SetValueEx(object value, EProfileFieldValueType? peType)
        {
            // Both fields are cleared before any cast, so a failed cast or an unsupported type
            // leaves no value and no type, not the old ones.
            Value = null;
            Type = null;

            if (value == null)
            {
                if (peType == null)
                    throw new Exception("CProfileFieldValue.SetValue - you must set type for null value");

                Value = value;
                Type = peType.Value;
                return;
            }

            if (peType != null)
            {
                // The value must already be exactly that type: SetValue(5, ptShort) throws
                // InvalidCastException, because a boxed int cannot be unboxed as a short.
                switch (peType.Value)
                {
                    case EProfileFieldValueType.ptBoolean:
                        Value = (bool)value;
                        break;
                    case EProfileFieldValueType.ptShort:
                        Value = (short)value;
                        break;
                    case EProfileFieldValueType.ptLong:
                        Value = (int)value;
                        break;
                    case EProfileFieldValueType.ptDouble:
                        Value = (double)value;
                        break;
                    case EProfileFieldValueType.ptDateTime:
                        Value = (DateTime)value;
                        break;
                    case EProfileFieldValueType.ptString:
                        Value = (string)value;
                        break;
                    default:
                        throw new Exception("CProfileFieldValue.SetValue - Invalid type");
                }

                Type = peType;
            }
            else
            {
                // Without a type, Int16 maps to ptShort and Int32 maps to ptLong. Any other
                // runtime type, such as long or float, throws.
                if (value is Boolean)
                {
                    Value = (Boolean)value;
                    Type = EProfileFieldValueType.ptBoolean;
                }
                else if (value is Int16)
                {
                    Value = (Int16)value;
                    Type = EProfileFieldValueType.ptShort;
                }
                else if (value is Int32)
                {
                    Value = (Int32)value;
                    Type = EProfileFieldValueType.ptLong;
                }
                else if (value is Double)
                {
                    Value = (Double)value;
                    Type = EProfileFieldValueType.ptDouble;
                }
                else if (value is DateTime)
                {
                    Value = (DateTime)value;
                    Type = EProfileFieldValueType.ptDateTime;
                }
                else if (value is String)
                {
                    Value = (String)value;
                    Type = EProfileFieldValueType.ptString;
                }
                else
                    throw new Exception("CProfileFieldValue.SetValue - Unsupported type - " + value.GetType().ToString());
            }
        }
    }
}
