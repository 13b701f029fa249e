/*
 * Extension helpers for ints, collections and strings: Roman numerals, index checks, chunking a
 * sequence into fixed-size pieces, indexed forward and reverse iteration over a sub-range, and
 * parsing hex colors and enum names. The ForEach and ReverseForEach methods run eagerly and return
 * the source unchanged so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Runtime.Common.Extensions
{
    public static class NativeCSharpExtensions
    {
        public static string ToRoman(this int num)
        {
            int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
            string[] roman = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
 
            StringBuilder builder = new StringBuilder();
            for (var i = 0; i < values.Length; i++)
            {
                // Greedy: the largest value that still fits is taken repeatedly, so 1994 gives M,
                // CM, XC, IV, that is MCMXCIV; zero or a negative number yields an empty string.
                while (num >= values[i])
                {
                    builder.Append(roman[i]);
                    num -= values[i];
                }
            }
            return builder.ToString();
        }

        public static bool IsEvenNumber(this int num)
        {
            return (num % 2) == 0;
        }

        public static bool IsIndexInRange<T>(this ICollection<T> collection, int index)
        {
            return index >= 0 && index < collection.Count;
        }

        public static T Get<T>(this ICollection<T> collection, int index) where T : class
        {
            // The class constraint lets an out-of-range index return null instead of throwing;
            // ElementAt walks the collection unless it is an IList.
            return collection.IsIndexInRange(index) ? collection.ElementAt(index) : null;
        }
        
        public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> collection, int maxLength)
        {
            var count = collection.Count();
            // Rounds up so a short tail becomes its own chunk: 7 items with maxLength 3 give
            // ceil(2.33) = 3 chunks of 3, 3 and 1.
            var numChunks = (int)Math.Ceiling((double)count / maxLength) ;
 
            for (var i = 0; i < numChunks; i++)
            {
                // Each chunk is a deferred Skip and Take over the source, so the source is
                // enumerated again whenever a chunk is read.
                yield return collection.Skip(i * maxLength).Take(maxLength);
            }
        }
        
        public static List<List<T>> Split<T>(this List<T> collection, int maxLength)
        {
            int count = collection.Count;
            var numChunks = (int)Math.Ceiling((double)count / maxLength) ;
            List<List<T>> result = new List<List<T>>();
            for (var i = 0; i < numChunks; i++)
            {
                result.Add(collection.Skip(i * maxLength).Take(maxLength).ToList());
            }

            return result;
        }

        public static T[][] Split<T>(this T[] collection, int maxLength)
        {
            var count = collection.Length;
            var numChunks = (int)Math.Ceiling((double)count / maxLength) ;
            T[][] result = new T[numChunks][];
            for (var i = 0; i < numChunks; i++)
            {
                // Only the last chunk can be shorter: for 7 items and maxLength 3, chunk 2 gets
                // Min(3, 7 - 6) = 1 item.
                var chunkSize = Math.Min(maxLength, count - i * maxLength);
                T[] chunk = new T[chunkSize];
                Array.Copy(collection, i * maxLength, chunk, 0, chunkSize);
                result[i] = chunk;
            }

            return result;
        }
        
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T, int> action, int beginIndex = 0, int endIndex = -1)
        {
            var index = 0;
            foreach (var item in source)
            {
                // Both bounds are inclusive and endIndex -1 means to the end; with beginIndex 1
                // and endIndex 3 the action sees items 1, 2 and 3 with those source indexes.
                if (index < beginIndex)
                {
                    index++;
                    continue;
                }
                if (index > endIndex && endIndex != -1)
                {
                    break;
                }
                action(item, index++);
            }

            return source;
        }
        
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> source, Action<T> action, int beginIndex = 0, int endIndex = -1)
        {
            var index = 0;
            foreach (var item in source)
            {
                if (index < beginIndex)
                {
                    index++;
                    continue;
                }
                if (index > endIndex && endIndex != -1)
                {
                    break;
                }
                action(item);
                index++;
            }

            return source;
        }

        /// <summary>
        /// This walks from the last item to the first, passing each item's index in the source.
        /// Items above beginIndex and below endIndex are skipped. The source is enumerated twice.
        /// </summary>
        public static IEnumerable<T> ReverseForEach<T>(this IEnumerable<T> source, Action<T, int> action, int beginIndex = -1, int endIndex = 0)
        {
            // With 5 items, beginIndex 3 and endIndex 1, the action runs for indexes 3, 2 and 1;
            // beginIndex -1 starts from the last item.
            var index = source.Count() - 1;
            foreach (var item in source.Reverse())
            {
                if (index < endIndex)
                {
                    index--;
                    continue;
                }
                
                if (index > beginIndex && beginIndex != -1)
                {
                    index--;
                    continue;
                }
                
                action(item, index--);
            }

            return source;
        }
        
        public static IEnumerable<T> ReverseForEach<T>(this IEnumerable<T> source, Action<T> action,int beginIndex = -1, int endIndex = 0)
        {
            var index = source.Count() - 1;
            foreach (var item in source.Reverse())
            {
                if (index < endIndex)
                {
                    index--;
                    continue;
                }
                if (index > beginIndex && beginIndex != -1)
                {
                    index--;
                    continue;
                }
                action(item);
                index--;
            }

            return source;
        }
        
        public static Color ToColor(this string hex)
        {
            // The prefixes are removed wherever they occur; then the first six characters are read
            // as RR, GG and BB hex pairs, so #FF8000 gives 255, 128, 0.
            hex = hex.Replace ("0x", "");
            hex = hex.Replace ("#", "");
            byte a = 255;
            byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
            // Alpha is read only when exactly eight characters remain, otherwise it stays 255;
            // fewer than six characters make Substring throw, and non-hex digits make byte.Parse
            // throw FormatException.
            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(6,2), NumberStyles.HexNumber);
            }
            return new Color32(r,g,b,a);
        }

        public static TEnum ToEnum<TEnum>(this string value) where TEnum : struct , Enum
        {
            // On a name that does not match, the enum's zero value is returned; the match is
            // case-sensitive, and a numeric string is accepted even when no member has that value.
            return Enum.TryParse(value, out TEnum result) ? result : default;
        }
    }
}
