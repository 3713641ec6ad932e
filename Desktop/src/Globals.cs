/*
 * Provides name lookups over reflected members and an event-args type that carries one Elevation
 * value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using Desktop.RPC;

static class MemberInfoExtensions
{
    public static T FirstNamed<T>(this IEnumerable<T> members, string name)
        where T : MemberInfo
    {
        // First throws InvalidOperationException when no member has this name; HasNamed is the
        // check that does not throw.
        T member = members.First(MatchesName);
        return member;
        bool MatchesName(T candidate)
        {
            return candidate.Name == name;
        }
    }

    /// <summary>
    /// Uses the same exact, case-sensitive name equality as FirstNamed, so a true result means
    /// FirstNamed with that name on the same sequence finds a member.
    /// </summary>
    public static bool HasNamed(this IEnumerable<MemberInfo> members, string name) {
        bool found = members.Any(MatchesName);
        return found;
        bool MatchesName(MemberInfo candidate)
        {
            return candidate.Name == name;
        }
    }
}

internal sealed class ContextEventArgs3 : EventArgs
{
    /// <summary>
    /// Set once in the constructor; GetContext returns it unchanged.
    /// </summary>
    private readonly Elevation context;

    public ContextEventArgs3(Elevation value) {
        context = value;
    }

    public Elevation GetContext() {
        return context;
    }
}
