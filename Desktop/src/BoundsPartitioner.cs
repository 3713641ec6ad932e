/*
 * Divides a list of rotated boxes into groups of box indices by splitting at the mean of their
 * centers until the groups hold about 25000 or fewer. The constructor computes each box's
 * axis-aligned bounds once, into parallel lists indexed like the input. Partition then calls
 * Split, first on all non-null indices and then on each oversized half. A box crossing the split
 * plane goes into both halves, so an index can occur in more than one group. A split that
 * separates too little is replaced by keeping the group whole.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class BoundsPartitioner {
    private readonly List<RotatedBox> boxes;

    private readonly List<double[]> centers;

    private readonly List<double[]> minimums;

    private readonly List<double[]> maximums;

    private readonly List<Vector3> sizes;

    private int[] indices;

    public BoundsPartitioner(List<RotatedBox> a) {
        boxes = a;
        centers = new List<double[]>();
        minimums = new List<double[]>();
        maximums = new List<double[]>();
        sizes = new List<Vector3>();

        List<int> used = new List<int>();

        for (int i = 0; i < a.Count; i++) {
            // Null boxes keep default bounds so every list entry lines up with its input position,
            // but only non-null positions go into indices.
            BoundingBox2 bounds = new BoundingBox2();

            if (a[i] != null) {
                bounds = boxes[i].GetBounds();
                used.Add(i);
            }

            centers.Add(new double[] { bounds.Center().X, bounds.Center().Y, bounds.Center().Z });
            minimums.Add(new double[] { bounds.Min.X, bounds.Min.Y, bounds.Min.Z });
            maximums.Add(new double[] { bounds.Max.X, bounds.Max.Y, bounds.Max.Z });
            sizes.Add(bounds.GetExtent());
        }

        this.indices = used.ToArray();
    }

    public List<int[]> Partition() {
        int num4;
        int num = 0;
        int num2 = 25000;
        int num3 = 0;
        // Counts the halvings needed to reach the limit, which caps the extra rounds. For 120000
        // boxes the sizes go 60000, 30000, 15000, so there are three rounds.
        double num5 = indices.Length;
        while (num5 > num2) {
            num3++;
            num5 = indices.Length / Math.Pow(2.0, num3);
        }

        List<int[]> list = new List<int[]>();

        Tuple<int[], int[]> first = Split(indices, out _);
        List<int[]> list2 = new List<int[]>();

        // Halves above the limit wait for another round, and empty halves are dropped.
        if (first.Item1.Length > num2) {
            list2.Add(first.Item1);
        } else if (first.Item1.Length != 0) {
            list.Add(first.Item1);
        }

        if (first.Item2.Length > num2) {
            list2.Add(first.Item2);
        } else if (first.Item2.Length != 0) {
            list.Add(first.Item2);
        }

        while (num++ < num3) {
            if (list2.Count == 0) {
                break;
            }

            List<int[]> list3 = new List<int[]>();
            for (num4 = 0; num4 < list2.Count; num4++) {
                Tuple<int[], int[]> result = Split(list2[num4], out bool completeSplit);
                // A rejected split returns the whole group in Item1 and an empty Item2, so the
                // group is kept as one final group whatever its size.
                if (completeSplit) {
                    if (result.Item1.Length != 0) {
                        list.Add(result.Item1);
                    } else {
                        list.Add(result.Item2);
                    }
                } else {
                    // Here a half of exactly 25000 waits for another round, while in the first
                    // split it would be final.
                    if (result.Item1.Length < num2) {
                        list.Add(result.Item1);
                    } else {
                        list3.Add(result.Item1);
                    }

                    if (result.Item2.Length < num2) {
                        list.Add(result.Item2);
                    } else {
                        list3.Add(result.Item2);
                    }
                }
            }

            list2 = list3;
        }

        // Groups still oversized when the rounds run out are returned as they are. With no boxes
        // the result is empty.
        list.AddRange(list2);
        return list;
    }

    private Tuple<int[], int[]> Split(int[] a, out bool e) {
        int bb;
        double[] array = new double[3];

        foreach (int m in a) {
            array[0] += centers[m][0];
            array[1] += centers[m][1];
            array[2] += centers[m][2];
        }
        // The mean of the centers is the split point on every axis.
        array[0] /= a.Length;
        array[1] /= a.Length;
        array[2] /= a.Length;
        int[] array2 = new int[3];
        int[] array3 = new int[3];
        // For each axis, boxes wholly below the mean count on the left, boxes wholly above count
        // on the right, and straddling ones count on both, so each sum is the group size plus the
        // straddlers.
        foreach (int num in a) {
            for (bb = 0; bb < 3; bb++) {
                if (maximums[num][bb] < array[bb]) {
                    array2[bb]++;
                } else if (minimums[num][bb] > array[bb]) {
                    array3[bb]++;
                } else {
                    array2[bb]++;
                    array3[bb]++;
                }
            }
        }

        int num2;
        // Picks the axis with the smallest sum, meaning the fewest straddling boxes. Ties go to
        // the later axis.
        if (array2[0] + array3[0] < array2[1] + array3[1])
            num2 = array2[0] + array3[0] < array2[2] + array3[2] ? 0 : 2;
        else
            num2 = array2[1] + array3[1] < array2[2] + array3[2] ? 1 : 2;

        int[] array4 = new int[a.Length];
        int[] array5 = new int[a.Length];
        int num3 = 0;
        int num4 = 0;
        foreach (int num5 in a) {
            if (maximums[num5][num2] < array[num2]) {
                array4[num3++] = num5;
            } else if (minimums[num5][num2] > array[num2]) {
                array5[num4++] = num5;
            } else {
                array4[num3++] = num5;
                array5[num4++] = num5;
            }
        }

        Array.Resize(ref array4, num3);
        Array.Resize(ref array5, num4);

        // Rejects the split when one side holds everything, when straddlers push the total past
        // 125 percent, or when a side holds 5 percent or less. For 1000 boxes, 700 left and 600
        // right gives 1300 and is rejected, and so is 960 left and 40 right.
        e = num3 == a.Length || num4 == a.Length || num3 + num4 > a.Length * 1.25 ||
            num3 <= a.Length * 0.05 || num4 <= a.Length * 0.05;
        if (e) {
            array4 = a;
            array5 = new int[0];
        }

        return new Tuple<int[], int[]>(array4, array5);
    }
}
