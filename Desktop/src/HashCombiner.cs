/*
 * Combines the hash codes of two values into one int. The state starts from a per-process random
 * seed, and each input goes through a multiply-rotate-multiply round in argument order. A final
 * shift-xor-multiply step then spreads every bit across the output. The struct has no instance
 * state, and its GetHashCode and Equals overrides only throw.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

/// <summary>
    /// See https://docs.microsoft.com/en-us/dotnet/api/system.hashcode for
    /// a detailed explanation of what this class does.
    /// </summary>
    internal struct HashCombiner
    {
        private const uint PRIME2 = 2246822519U;
        private const uint PRIME3 = 3266489917U;
        private const uint PRIME4 = 668265263U;
        private const uint PRIME5 = 374761393U;

        /// <summary>
        /// Computed once when the type is initialised, so the same inputs hash differently in
        /// another run, and stored or transmitted hashes will not match.
        /// </summary>
        private static readonly uint Seed = GenerateGlobalSeed();

        private static uint GenerateGlobalSeed()
        {
            byte[] data;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                data = new byte[4];
                rng.GetBytes(data);
            }

            return BitConverter.ToUInt32(data, 0);
        }

        /// <summary>
        /// value1 is queued before value2, so swapping the arguments generally changes the result;
        /// a null argument contributes 0, the same as a value whose GetHashCode returns 0.
        /// </summary>
        public static int Combine<T1, T2>(T1 value1, T2 value2)
        {
            uint hc1 = (uint)(value1?.GetHashCode() ?? 0);
            uint hc2 = (uint)(value2?.GetHashCode() ?? 0);

            uint hash = MixEmptyState();
            hash += 8;

            hash = QueueRound(hash, hc1);
            hash = QueueRound(hash, hc2);

            hash = MixFinal(hash);
            return (int)hash;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint QueueRound(uint hash, uint queuedValue)
        {
            // Adds queuedValue times PRIME3 to the running state, rotates by 17 bits, then
            // multiplies by PRIME4; the result becomes the state for the next round.
            uint op = hash;
            op += queuedValue * PRIME3;
            op = RotateLeft(op, 17) * PRIME4;
            return op;
        }

        private static uint MixEmptyState()
        {
            // Seed the state with a random value so that hash flooding attacks
            // aren't as effective.
            return Seed + PRIME5;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static uint MixFinal(uint hash)
        {
            uint outgoingHash = hash;

            // The final mixing ensures that all input bits have a chance to impact
            // any bit in the output.

            outgoingHash ^= outgoingHash >> 15;
            outgoingHash *= PRIME2;
            outgoingHash ^= outgoingHash >> 13;
            outgoingHash *= PRIME3;
            outgoingHash ^= outgoingHash >> 16;

            return outgoingHash;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint RotateLeft(uint value, int offset)
        {
            uint hashValue = value;
            int shift = offset;
            // Bits shifted out on the left come back in on the right, so RotateLeft(0x80000001, 1)
            // gives 0x00000003.
            return (hashValue << shift) | (value >> (32 - offset));
        }

        [Obsolete("HashCode is a mutable struct and should not be compared with other HashCodes. Use ToHashCode to retrieve the computed hash code.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int GetHashCode()
        {
            throw new NotSupportedException("HashCode is a mutable struct and should not be compared with other HashCodes. Use ToHashCode to retrieve the computed hash code.");
        }

        [Obsolete("HashCode is a mutable struct and should not be compared with other HashCodes.", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Equals(object o) => throw new NotSupportedException("HashCode is a mutable struct and should not be compared with other HashCodes.");
    }
