/*
 * Supplies WPF binding validation rules for text, OID, event number and combo box inputs, plus a
 * converter between a string list and a comma-separated string. Each rule casts the bound value to
 * a string, so a null or non-string value is treated as empty. Each returns a ValidationResult
 * carrying the message of the first check that fails. The OID rules split the text on dots (the
 * multiple form splits on commas first) and accept an optional leading dot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace MPGenerationTool {
    /// <summary>
    /// Rejects empty or whitespace-only text and any asterisk; spaces inside the text are allowed.
    /// </summary>
    public class TextValidation : ValidationRule {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            string text = value as string;

            if (string.IsNullOrWhiteSpace(text)) {
                return new ValidationResult(false, "Cannot have property with length 0.");
            }

            if (text.Contains("*")) {
                return new ValidationResult(false, "Invalid character used in the text");
            }

            return new ValidationResult(true, null);
        }
    }

    public class ComponentTypeTextValidation : ValidationRule {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            string text = value as string;

            if (string.IsNullOrWhiteSpace(text)) {
                return new ValidationResult(false, "Cannot have property with length 0.");
            }

            if (text.Contains("*")) {
                return new ValidationResult(false, "Invalid character used in the text");
            }

            // Unlike TextValidation, any whitespace character anywhere, such as a space or tab, is
            // rejected.
            if (text.Any(x => char.IsWhiteSpace(x)))
                return new ValidationResult(false, "Invalid character used in the text");

            return new ValidationResult(true, null);
        }
    }

    public class TextValidationWithoutSpaces : ValidationRule {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            string text = value as string;

            // Empty text, whitespace-only text and embedded whitespace share one message, and this
            // check runs before the asterisk check.
            if (string.IsNullOrWhiteSpace(text) || text.Any(x => char.IsWhiteSpace(x))) {
                return new ValidationResult(false, "Cannot be empty or contain spaces in the string");
            }

            if (text.Contains("*")) {
                return new ValidationResult(false, "Invalid character used in the text");
            }

            return new ValidationResult(true, null);
        }
    }

    public class OidValidation : ValidationRule {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            string text = value as string;

            if (String.IsNullOrEmpty(text)) {
                return new ValidationResult(false, "OID length cannot be zero.");
            }
            // Only a digit or a dot may start the OID, and a dot may not end it, so ".1.3" passes
            // these checks but "1.3." does not.
            if (!Char.IsDigit(text.ElementAt(0)) && text.ElementAt(0) != '.') {
                return new ValidationResult(false, "Value entered in incorrect format");
            }
            if (text.ElementAt(text.Length - 1) == '.') {
                return new ValidationResult(false, "Value entered in incorrect format");
            }
            try {
                var oidArr = text.Split('.').ToList();
                // A leading dot yields an empty first segment, which is dropped so that ".1.3" and
                // "1.3" validate alike.
                if (oidArr.ElementAt(0).Length == 0) {
                    oidArr.RemoveAt(0);
                }
                foreach (var item in oidArr) {
                    if (!item.All(x => Char.IsDigit(x))) {
                        return new ValidationResult(false, "Only numeric digits are allowed in a OID.");
                    }
                    // Each segment must fit an unsigned 32-bit value. "4294967296" overflows, and
                    // the empty segment in "1..3" fails to parse; both end in the catch as an
                    // invalid OID.
                    Convert.ToUInt32(item);
                }
                return new ValidationResult(true, null);
            } catch {
                return new ValidationResult(false, "Invalid OID value.");
            }
        }
    }

    public class MultipleOidValidation : ValidationRule {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            string text = value as string;

            if (String.IsNullOrEmpty(text)) {
                // An empty field is valid here, unlike in OidValidation.
                return new ValidationResult(true, null);
            }
            if (!Char.IsDigit(text.ElementAt(0)) && text.ElementAt(0) != '.' && text.ElementAt(0) != ',') {
                return new ValidationResult(false, "Value entered in incorrect format");
            }
            if (text.ElementAt(text.Length - 1) == '.') {
                return new ValidationResult(false, "Value entered in incorrect format");
            }
            try {
                // Each comma-separated OID is trimmed and checked on its own, so "1.3, .1.4"
                // passes; segments must be non-empty digits but are not range-checked.
                foreach (var oids in text.Split(',')) {
                    var oidArr = oids.Trim().Split('.').ToList();
                    // The empty entry after a trailing comma, as in "1.3,", leaves no segments
                    // once its empty first piece is dropped, so it passes.
                    if (oidArr.ElementAt(0).Length == 0) {
                        oidArr.RemoveAt(0);
                    }
                    foreach (var item in oidArr) {
                        if (item.Length == 0 || !item.All(x => Char.IsDigit(x))) {
                            return new ValidationResult(false, "Only numeric digits are allowed in a OID.");
                        }
                    }
                }
                return new ValidationResult(true, null);
            } catch {
                return new ValidationResult(false, "Invalid OID value.");
            }
        }
    }

    [ValueConversion(typeof(List<string>), typeof(String))]
    public class ListToStringConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Only string targets are supported. The value is cast to List<string> and joined with
            // commas and no spaces, so ["1.3","1.4"] becomes "1.3,1.4", which ConvertBack turns
            // back into the same list.
            if (targetType != typeof(String))
                throw new InvalidOperationException("The target must be a String");
            return String.Join(",", ((List<String>)value).ToArray());
        }

        /// <summary>
        /// Entries are trimmed and empty ones dropped. "1.3, 1.4" gives "1.3" and "1.4", and an
        /// empty string gives an empty list.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            var list = new List<string>();
            string text = (String)value;
            foreach (string s in text.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
                list.Add(s);
            }
            return list;
        }
    }

    public class EventNumberValidation : ValidationRule {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            string text = value as string;
            if (string.IsNullOrEmpty(text)) {
                return new ValidationResult(false, "event number length cannot be zero.");
            }
            // Only digits are allowed and there is no length limit, so "0042" is accepted.
            if (text.Any(x => !char.IsDigit(x))) {
                return new ValidationResult(false, "Value entered in incorrect format");
            }
            return new ValidationResult(true, null);
        }
    }

    public class ComboBoxValidation : ValidationRule {

        public override ValidationResult Validate(object value, CultureInfo cultureInfo) {
            string text = value as string;

            // A null selection, or a selected value that is not a string, fails as not selected.
            if (string.IsNullOrWhiteSpace(text)) {
                return new ValidationResult(false, "Item not selected in the combobox.");
            }

            return new ValidationResult(true, null);
        }
    }
}
