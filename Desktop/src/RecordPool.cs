/*
 * Reuses TreeNode3 objects kept in the inherited items array: Rent takes the slot at count and
 * creates a node only when that slot is empty. Otherwise it overwrites Value, Info and Right and
 * clears Left.
 */
using System.Runtime.CompilerServices;

internal sealed class RecordPool : ReferenceList<TreeNode3>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public TreeNode3 Rent(LongPoint value, EdgeFlags info, TreeNode3 right)
        {
            GrowIfFull();
            TreeNode3 o1 = items[count];
            if (o1 == null)
                items[count] = o1 = new TreeNode3(value, info, right);
            else
            {
                o1.Value = value;
                o1.Info = info;
                o1.Right = right;
                o1.Left = null;
            }

            count++;
            return o1;
        }
    }
