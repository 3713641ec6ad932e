/*
 * Applies a chain of per-slice coordinate changes to a buffer of interleaved x,y values plus a
 * parallel z array, and gives lazily created shared instances of two service types. BodySet walks
 * its slices in order: Grid slices go through bik.ApplyShifts, and every other slice goes through
 * Transform. Each run of non-Grid slices is bracketed by a dtm call before it and a dtn call after
 * it. The state flag needOpen carries that bracketing across the loop.
 */
using System;
using System.Collections.Generic;

[Serializable]
sealed class BodySet : SerializableBase
{
    private readonly Body[] _slices;

    public BodySet(Body[] slices)
    {
        // An empty array is accepted; the name getters then return null and PropagateState returns
        // at once.
        if (slices == null) throw new Exception(StringResolver.GetString(1490336456));
        _slices = slices;
    }

    public int Count()
    {
        return _slices.Length;
    }

    public string GetFirstName()
    {
        if (_slices.Length == 0) return null;
        return _slices[0].__n160951219e263745c509cba6();
    }

    public string GetLastName()
    {
        if (_slices.Length == 0) return null;
        return _slices[_slices.Length - 1].__nbe45028a616a673724fdab7d();
    }

    public void PropagateState(ResourceHandle2 points, ResourceHandle2 allPoints, double[] coords, double[] prevZ, int from, int to)
    {
        if (_slices.Length == 0) return;
        bool needOpen = false;
        // coords holds x,y pairs, so the point count is half its length; for example, 6 values
        // give 3 z entries, each starting at 0.
        if (prevZ == null) prevZ = new double[(int)(coords.Length / 2)];
        foreach (var slice in _slices)
        {
            if (slice.__nb4849830f9b660d8dbf9792d() == ProjectionKind.Grid)
            {
                // A non-Grid run was open, so it is closed with dtn before the grid shift runs.
                if (needOpen)
                {
                    var dc = new fb(slice.__na375ceb7189c51eaae982f8f());
                    dc.dtn(coords, prevZ, from, to);
                    needOpen = false;
                }
                bik.ApplyShifts(new[] { StringResolver.GetString(1490395298) + slice.__nf56599865d108027b5d8bbbb() }, slice.__n9074f9a87ee32f151ebbead4(), coords, from, to);
            }
            else
            {
                // Only the first slice of a non-Grid run calls dtm; later slices in the same run
                // reuse it.
                if (!needOpen)
                {
                    var dc = new fb(slice.__na375ceb7189c51eaae982f8f());
                    dc.dtm(coords, prevZ, from, to);
                    needOpen = true;
                }

                Transform(slice, coords, prevZ, from, to);
            }
        }

        // If the list ends on a non-Grid run, it is closed here with a value from the last slice.
        if (needOpen)
        {
            var dc = new fb(_slices[_slices.Length - 1].__ne269e3ac4f6a6e4339b9d6ad());
            dc.dtn(coords, prevZ, from, to);
        }
    }

    public Body GetBody(int segment)
    {
        // An index past the end returns null instead of throwing.
        if (segment > _slices.Length - 1) return null;
        return _slices[segment];
    }

    static void Transform(Body slice, double[] xy, double[] z, int from, int to)
    {
        double[] mx;
        if (slice.__nb4849830f9b660d8dbf9792d() == ProjectionKind.Translation)
        {
            mx = new double[3];
            mx[0] = slice.__n822c06dfeac69c246239849b();
            mx[1] = slice.__n92c765f7420b43dcbf734944();
            mx[2] = slice.__nde41eb2859b61175d9d84faf();
        }
        else
        {
            mx = new double[7];
            mx[0] = slice.__n822c06dfeac69c246239849b();
            mx[1] = slice.__n92c765f7420b43dcbf734944();
            mx[2] = slice.__nde41eb2859b61175d9d84faf();

            // All three rotation values are scaled by the same fixed factor.
            mx[3] = slice.__n1a1b0800663382f394aae874() * 4.84813681109536e-06;
            mx[4] = slice.__na7deb1ebb09d058fc9c4dee2() * 4.84813681109536e-06;
            mx[5] = slice.__nda9edcfaf2182a958bf766c5() * 4.84813681109536e-06;

            mx[6] = slice.__n5c10651064510a385c54e708();
            // The stored value becomes a multiplier near 1; for example, 2 becomes 2/1e6 + 1 =
            // 1.000002.
            mx[6] = mx[6] / 1e6 + 1;
        }

        // The array length alone picks the branch: 3 means shift only, and 7 means shift plus
        // rotation and scale.
        if (mx.Length == 3)
        {
            // translation only
            for (var i = from; i < to; ++i)
            {
                // Points with a NaN x or y are left untouched, including their z.
                if (Double.IsNaN(xy[2 * i]) || Double.IsNaN(xy[2 * i + 1])) continue;
                xy[2 * i] = xy[2 * i] + mx[0];
                xy[2 * i + 1] = xy[2 * i + 1] + mx[1];
                z[i] = z[i] + mx[2];
            }
        }
        else
        {
            var qx = mx[3];
            var qy = mx[4];
            var qz = mx[5];
            var qw = mx[6];
            for (var i = from; i < to; ++i)
            {
                if (Double.IsNaN(xy[2 * i]) || Double.IsNaN(xy[2 * i + 1])) continue;
                var x = xy[2 * i];
                var y = xy[2 * i + 1];
                var z_ = z[i];
                // The scale sits on the diagonal and the rotation values sit off it. For example,
                // with qw=1, qz=0.001, x=1000, y=0, z=0 and no shift, the result is x=1000 and
                // y=1.
                xy[2 * i] = qw * x - qz * y + qy * z_ + mx[0];
                xy[2 * i + 1] = qz * x + qw * y - qx * z_ + mx[1];
                z[i] = -qy * x + qx * y + qw * z_ + mx[2];
            }
        }
    }
}

static class Singletons
{
    private static ServiceContainer2 _convGeom;

    private static PropertyNameCache _convTopo;

    /// <summary>
    /// The instance is created on the first call and the same one is returned after that.
    /// </summary>
    public static PropertyNameCache BimInstance()
    {
        var result = _convTopo;
        if (result is null)
        {
            result = new PropertyNameCache();
            _convTopo = result;
        }
        return result;
    }

    public static ServiceContainer2 LnInstance()
    {
        var result = _convGeom;
        if (result is null)
        {
            result = new ServiceContainer2();
            _convGeom = result;
        }
        return result;
    }
}
