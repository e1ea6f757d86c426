using System;
using System.Globalization;
using System.Text;

namespace JalroTor
{
    /// <summary>
    /// Sorts list rows by the text of a column.
    /// </summary>
    public class StringComparer : VirtualItemComparer
    {
        public StringComparer(bool ascending, int column)
            : base(ascending, column)
        {
        }

        public override int Compare(string txt1, string txt2)
        {
            return String.Compare(txt1, txt2);
        }
    }

    /// <summary>
    /// Sorts list rows by the price in the text of a column ("0", "1.99", "1,99 EUR").
    /// Equal prices are sorted by their texts.
    /// </summary>
    public class PriceComparer : VirtualItemComparer
    {
        public PriceComparer(bool ascending, int column)
            : base(ascending, column)
        {
        }

        public override int Compare(string txt1, string txt2)
        {
            int ret = ParsePrice(txt1).CompareTo(ParsePrice(txt2));
            if (ret == 0)
            {
                ret = String.Compare(txt1, txt2);
            }
            return ret;
        }

        /// <summary>
        /// First number of the text, both '.' and ',' taken as the decimal separator.
        /// A text without a number is priced 0.
        /// </summary>
        private static decimal ParsePrice(string text)
        {
            decimal price = 0;
            if (text == null)
            {
                return price;
            }

            StringBuilder number = new StringBuilder();
            bool separatorFound = false;
            foreach (char c in text)
            {
                if (Char.IsDigit(c))
                {
                    number.Append(c);
                }
                else if ((c == '.' || c == ',') && number.Length > 0 && !separatorFound)
                {
                    number.Append('.');
                    separatorFound = true;
                }
                else if (number.Length > 0)
                {
                    break;
                }
            }

            Decimal.TryParse(number.ToString().TrimEnd('.'), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out price);
            return price;
        }
    }
}
