/*
 * Holds seven print layout settings as PrintCapabilities enum values, filled either from a
 * key-to-string attribute map or by data contract serialization. Only the private string
 * properties are data members, so the serialized form carries enum names under camelCase keys.
 * Each setter turns a name back into its enum and maps a null or empty string to None. The
 * constructor routes each looked-up string through those same setters, so both paths share one
 * parsing rule. ToShortString and ToString render the current values as numbers or as names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace ElvaFen.Models.Layout
{
    /// <summary>
    /// Only members marked DataMember take part in serialization; the public enum properties are
    /// unmarked and are filled through the string properties below.
    /// </summary>
    [DataContract]
    public class PrintAttributes
    {
        public PrintCapabilities.LayoutType LayoutType { get; private set; }

        public PrintCapabilities.PaperType PaperType { get; private set; }

        public PrintCapabilities.Borderless Borderless { get; private set; }

        public PrintCapabilities.FittingMethod FittingMethod { get; private set; }

        public PrintCapabilities.BorderColor BorderColor { get; private set; }

        public PrintCapabilities.FillDots FillDots { get; private set; }

        public PrintCapabilities.LayoutOrientation LayoutOrientation { get; private set; }

        /// <summary>
        /// A missing key leaves its string null, which the setter turns into None. A name the enum
        /// does not define makes Enum.Parse throw ArgumentException, and a null dictionary throws
        /// at the first lookup before any property is set.
        /// </summary>
        public PrintAttributes(IReadOnlyDictionary<PrintCapabilities.AttributeKey, string> attributes)
        {
            string layoutTypeString;
            attributes.TryGetValue(PrintCapabilities.AttributeKey.LayoutType, out layoutTypeString);

            string paperTypeString;
            attributes.TryGetValue(PrintCapabilities.AttributeKey.PaperType, out paperTypeString);

            string borderlessString;
            attributes.TryGetValue(PrintCapabilities.AttributeKey.Borderless, out borderlessString);

            string fittingMethodString;
            attributes.TryGetValue(PrintCapabilities.AttributeKey.FittingMethod, out fittingMethodString);

            string borderColorString;
            attributes.TryGetValue(PrintCapabilities.AttributeKey.BorderColor, out borderColorString);

            string fillDotsString;
            attributes.TryGetValue(PrintCapabilities.AttributeKey.FillDots, out fillDotsString);

            string layoutOrientationString;
            attributes.TryGetValue(PrintCapabilities.AttributeKey.LayoutOrientation, out layoutOrientationString);

            // Assigning through the string properties reuses their parsing; the order here does
            // not matter because each setter touches only its own enum.
            LayoutTypeString = layoutTypeString;
            PaperTypeString = paperTypeString;
            BorderlessString = borderlessString;
            FittingMethodString = fittingMethodString;
            BorderColorString = borderColorString;
            FillDotsString = fillDotsString;
            LayoutOrientationString = layoutOrientationString;
        }

        /// <summary>
        /// Writes the seven underlying integer values in a fixed order, comma separated and
        /// bracketed; if every value were 0 the result would be [0,0,0,0,0,0,0]. Position alone
        /// identifies each setting, so reordering these appends changes what the output means.
        /// </summary>
        public string ToShortString()
        {
            var sb = new StringBuilder();
            sb.Append("[");
            sb.Append(string.Format("{0}", (int)LayoutType));
            sb.Append(string.Format(",{0}", (int)PaperType));
            sb.Append(string.Format(",{0}", (int)Borderless));
            sb.Append(string.Format(",{0}", (int)FittingMethod));
            sb.Append(string.Format(",{0}", (int)BorderColor));
            sb.Append(string.Format(",{0}", (int)FillDots));
            sb.Append(string.Format(",{0}", (int)LayoutOrientation));
            sb.Append("]");

            return sb.ToString();
        }

        /// <summary>
        /// Produces name=value pairs without brackets, such as LayoutType=None,PaperType=None and
        /// so on; an enum value with no defined name prints as its number.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(string.Format("{0}={1}", "LayoutType", LayoutType));
            sb.Append(string.Format(",{0}={1}", "PaperType", PaperType));
            sb.Append(string.Format(",{0}={1}", "Borderless", Borderless));
            sb.Append(string.Format(",{0}={1}", "FittingMethod", FittingMethod));
            sb.Append(string.Format(",{0}={1}", "BorderColor", BorderColor));
            sb.Append(string.Format(",{0}={1}", "FillDots", FillDots));
            sb.Append(string.Format(",{0}={1}", "LayoutOrientation", LayoutOrientation));

            return sb.ToString();
        }

        /// <summary>
        /// Serialized as layoutType. The getter yields the member name, or null when the value has
        /// no defined name. The setter is case-sensitive, also accepts a numeric string, and throws
        /// ArgumentException for unknown text.
        /// </summary>
        [DataMember(Name = "layoutType")]
        private string LayoutTypeString
        {
            get { return Enum.GetName(typeof(PrintCapabilities.LayoutType), LayoutType); }
            set
            {
                // Null or empty maps to None; because the getter returns null for an undefined
                // value, such a value comes back as None after a serialize and deserialize round
                // trip.
                LayoutType = string.IsNullOrEmpty(value) ?
                    PrintCapabilities.LayoutType.None :
                    (PrintCapabilities.LayoutType)Enum.Parse(typeof(PrintCapabilities.LayoutType), value);
            }
        }

        /// <summary>
        /// Serialized as paperType, following the same null-to-None and Enum.Parse rules as
        /// LayoutTypeString.
        /// </summary>
        [DataMember(Name = "paperType")]
        private string PaperTypeString
        {
            get { return Enum.GetName(typeof(PrintCapabilities.PaperType), PaperType); }
            set
            {
                PaperType = string.IsNullOrEmpty(value) ?
                    PrintCapabilities.PaperType.None :
                    (PrintCapabilities.PaperType)Enum.Parse(typeof(PrintCapabilities.PaperType), value);
            }
        }

        /// <summary>
        /// Serialized as borderless; an empty or absent name becomes None, an unknown one throws.
        /// </summary>
        [DataMember(Name = "borderless")]
        private string BorderlessString
        {
            get { return Enum.GetName(typeof(PrintCapabilities.Borderless), Borderless); }
            set
            {
                Borderless = string.IsNullOrEmpty(value) ?
                    PrintCapabilities.Borderless.None :
                    (PrintCapabilities.Borderless)Enum.Parse(typeof(PrintCapabilities.Borderless), value);
            }
        }

        /// <summary>
        /// Serialized as fittingMethod, with the same name-to-enum conversion as the other string
        /// properties.
        /// </summary>
        [DataMember(Name = "fittingMethod")]
        private string FittingMethodString
        {
            get { return Enum.GetName(typeof(PrintCapabilities.FittingMethod), FittingMethod); }
            set
            {
                FittingMethod = string.IsNullOrEmpty(value) ?
                    PrintCapabilities.FittingMethod.None :
                    (PrintCapabilities.FittingMethod)Enum.Parse(typeof(PrintCapabilities.FittingMethod), value);
            }
        }

        /// <summary>
        /// Serialized as borderColor; an undefined enum value is written as null.
        /// </summary>
        [DataMember(Name = "borderColor")]
        private string BorderColorString
        {
            get { return Enum.GetName(typeof(PrintCapabilities.BorderColor), BorderColor); }
            set
            {
                BorderColor = string.IsNullOrEmpty(value) ?
                    PrintCapabilities.BorderColor.None :
                    (PrintCapabilities.BorderColor)Enum.Parse(typeof(PrintCapabilities.BorderColor), value);
            }
        }

        /// <summary>
        /// Serialized as fillDots, parsed case-sensitively, with null or empty giving None.
        /// </summary>
        [DataMember(Name = "fillDots")]
        private string FillDotsString
        {
            get { return Enum.GetName(typeof(PrintCapabilities.FillDots), FillDots); }
            set
            {
                FillDots = string.IsNullOrEmpty(value) ?
                    PrintCapabilities.FillDots.None :
                    (PrintCapabilities.FillDots)Enum.Parse(typeof(PrintCapabilities.FillDots), value);
            }
        }

        /// <summary>
        /// Serialized as layoutOrientation, following the same parsing and null handling rules as
        /// the others.
        /// </summary>
        [DataMember(Name = "layoutOrientation")]
        private string LayoutOrientationString
        {
            get { return Enum.GetName(typeof(PrintCapabilities.LayoutOrientation), LayoutOrientation); }
            set
            {
                LayoutOrientation = string.IsNullOrEmpty(value) ?
                    PrintCapabilities.LayoutOrientation.None :
                    (PrintCapabilities.LayoutOrientation)Enum.Parse(typeof(PrintCapabilities.LayoutOrientation), value);
            }
        }
    }
}
