/*
 * Static helpers for random list and array picks, weighted random choice, a position-tween
 * coroutine, a stable per-device group number and an MD5 hex string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace MibeRix.Tools
{
    public static class Tools
    {
        /// <summary>
        /// Range with int bounds excludes the upper bound, so indices run from 0 to Count-1; an
        /// empty list or array yields index 0 and throws.
        /// </summary>
        public static T Random<T>(this List<T> list) => list[UnityEngine.Random.Range(0, list.Count)];
        public static T Random<T>(this T[] array) => array[UnityEngine.Random.Range(0, array.Length)];

        /// <summary>
        /// Picks an item with probability proportional to ReturnChance. Example: weights 1 and 3
        /// sum to 4; an rnd of 2.5 is not below 1 and becomes 1.5, which is below 3, so the second
        /// item is returned. Returns list[0] when no item matches, such as when all weights are
        /// zero.
        /// </summary>
        public static T RandomChance<T>(this List<T> list) where T : IRandom
        {
            float sumWeight = 0f;
            float[] weights = new float[list.Count];
            for (int i = 0; i < weights.Length; i++)
            {
                weights[i] = list[i].ReturnChance;
                sumWeight += weights[i];
            }
            float rnd = (float)random.NextDouble() * sumWeight;
            for (int i = 0; i < weights.Length; i++)
            {
                if (rnd < weights[i])
                {
                    return list[i];
                }
                rnd -= weights[i];
            }
            return list[0];
        }

        /// <summary>
        /// Separate from UnityEngine.Random, so UnityEngine.Random.InitState does not affect
        /// RandomChance.
        /// </summary>
        private static System.Random random = new System.Random();

        /// <summary>
        /// Must be run as a coroutine; t is the elapsed fraction of time, and Lerp clamps it
        /// between the two positions. The final assignment snaps exactly to newPosition before
        /// onEndTwin is called.
        /// </summary>
        public static IEnumerator ToPosition(this Transform transform, Vector3 newPosition, float time, System.Action onEndTwin = null)
        {
            var oldPosition = transform.position;
            var newTime = Time.time + time;
            var t = 0f;
            do
            {
                t = 1.0f - (newTime - Time.time) / time;
                transform.position = Vector3.Lerp(oldPosition, newPosition, t);
                yield return null;
            } while (t <= 1.0f);
            transform.position = newPosition;
            onEndTwin?.Invoke();
        }

        /// <summary>
        /// Sums the character codes of the device id and takes the remainder, giving a group from 0
        /// to totalGroup-1 that stays the same on a given device. For example, "AB" gives 131 % 2 =
        /// 1. A totalGroup of 0 throws DivideByZeroException.
        /// </summary>
        public static int GetGroup(int totalGroup) => SystemInfo.deviceUniqueIdentifier.ToCharArray().ToList().Select((x) => (int)x).Sum() % totalGroup;

        /// <summary>
        /// Создает MD5 хеш из строки подстановку
        /// </summary>
        public static string CreateMD5(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                // ASCII encoding turns each non-ASCII character into '?' before hashing.
                byte[] inputBytes = Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // "X2" writes each byte as two uppercase hex digits, so 10 becomes "0A" and
                    // the 16-byte hash becomes 32 characters.
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }

}
