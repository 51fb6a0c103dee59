using System;
using System.Runtime.InteropServices;

namespace Core.Utils
{
    /// <summary>
    /// Extensions methods for System.String
    /// </summary>
    [ComVisible(false)]
    public static class StringHelper
    {
        /// <summary>
        /// Convert the first character of <paramref name="s"/> to uppercase
        /// and leave the rest of the string unchanged
        /// </summary>
        /// <param name="s">String to convert (null or empty gives an empty string)</param>
        /// <returns>Replacement string</returns>
        public static string UppercaseFirst(this string s)
        {
            // Uses culture-sensitive ToUpper, so the result depends on the current culture.
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }
            if (s.Length == 1)
            {
                return s.ToUpper();
            }
            return s.Substring(0, 1).ToUpper() + s.Substring(1);
        }

        /// <summary>
        /// Quote a string, doubling any occurence of quoteChar
        /// </summary>
        /// <param name="s">String to quote</param>
        /// <param name="quoteChar">Character for beginning and ending quote (and what to double)</param>
        /// <returns>A new string quoted</returns>
        // ReSharper disable ExceptionNotDocumented
        public static string Quote(this string s, char quoteChar)
        {
            return Quote(s, quoteChar, quoteChar);
        }
        // ReSharper restore ExceptionNotDocumented

        /// <summary>
        /// Quote a string, escaping any occurence of <paramref name="endQuoteChar"/> by doubling it.
        /// </summary>
        /// <param name="s">String to quote</param>
        /// <param name="startQuoteChar">Character for beginning quote (and what to double).</param>
        /// <param name="endQuoteChar">End quote character.</param>
        /// <returns>A new string quoted</returns>
        // ReSharper disable ExceptionNotDocumented
        public static string Quote(this string s, char startQuoteChar, char endQuoteChar)
        {
            // Only the end quote is doubled, because that is the only character that would end the
            // quoted text early. Quote("a]b", '[', ']') gives "[a]]b]".
            return string.Format("{0}{1}{2}", startQuoteChar, s.Replace(new string(endQuoteChar, 1),
                                                                        new string(endQuoteChar, 2)), endQuoteChar);
        }
        // ReSharper restore ExceptionNotDocumented

        /// <summary>
        /// UnQuote a string, unescaping any occurence of <paramref name="quoteChar"/> also doubles this 
        /// string appear as last charatesr
        /// </summary>
        /// <param name="s">Source string</param>
        /// <param name="position">Position in <paramref name="s"/> to unquote from</param>
        /// <param name="quoteChar">Character for beginning and ending quote (and what to unescape)</param>
        /// <returns>A new string unquoted</returns>
        // ReSharper disable ExceptionNotDocumented
        public static string UnQuote(this string s, ref int position, char quoteChar)
        {
            return UnQuote(s, ref position, quoteChar, quoteChar);
        }

        /// <param name="s">Source string</param>
        /// <param name="quoteChar">Character for beginning and ending quote (and what to unescape)</param>
        /// <returns>A new string unquoted</returns>
        public static string UnQuote(this string s, char quoteChar)
        {
            return UnQuote(s, quoteChar, quoteChar);
        }

        /// <summary>
        /// Unquotes from the start of s; the end position is discarded.
        /// </summary>
        public static string UnQuote(this string s, char startQuoteChar, char endQuoteChar)
        {
            var position = 0;
            return UnQuote(s, ref position, startQuoteChar, endQuoteChar);
        }
        // ReSharper restore ExceptionNotDocumented

        public static char CharOrDefault(this string s, int position)
        {
            if (position < 0) throw new ArgumentOutOfRangeException("position");
            if (s == null || position >= s.Length) return '\0';
            return s[position];
        }

        /// <summary>
        /// Moves position forward even when the new position is past the end, in which case '\0' is
        /// returned.
        /// </summary>
        public static char Advance(this string s, ref int position, int chars = 1)
        {
            if (position < 0) throw new ArgumentOutOfRangeException("position");
            if (s == null || position >= s.Length) return '\0';
            position += chars;
            if (position >= s.Length) return '\0';
            return s[position];
        }

        /// <summary>
        /// UnQuote a string and start on given zero based <paramref name="position" />
        /// and unescaping any occurence of <paramref name="endQuoteChar" /> also doubles this 
        /// string appear as last character
        /// </summary>
        /// <param name="s">Source string</param>
        /// <param name="position">Position in <paramref name="s" /> to unquote from</param>
        /// <param name="startQuoteChar">Character for beginning quote (and what to unescape).</param>
        /// <param name="endQuoteChar">End quote character</param>
        /// <returns>
        /// A new string unquoted
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">position</exception>
        // ReSharper disable ExceptionNotDocumented
        public static string UnQuote(this string s, ref int position, char startQuoteChar, char endQuoteChar)
        {
            // If the start quote is missing, the rest of the string from position is returned
            // unchanged. A position equal to Length passes the length check and gives an empty
            // string.
            if (s == null) return s;
            if (s.Length < position) return string.Empty; // does nothing, return empty string
            if (s.CharOrDefault(position) != startQuoteChar) return s.Substring(position);

            position++; // discard startQuoteChar
            var start = position;
            while (position < s.Length)
            {
                if (s[position] == endQuoteChar)
                {
                    // we found a string quote char, quote part ends (though we might add escapes back)
                    position++;
                    // A doubled end quote is an escape, so scanning continues. "'it''s' x" gives
                    // "it's", and position is left just after the closing quote.
                    if (s.CharOrDefault(position) != endQuoteChar)
                    {
                        // not a double quote, end of string reached
                        return s.Substring(start, position - start - 1).Replace(new string(endQuoteChar, 2), new string(endQuoteChar, 1));
                    }
                    // else we found a double quote, run below statement one more time
                }
                position++;
            }
            // we reached end of string without a non-double end quote
            return s.Substring(start - 1);
        }
        // ReSharper restore ExceptionNotDocumented

    }
}
