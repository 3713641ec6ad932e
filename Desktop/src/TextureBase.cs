using System;
using System.Collections.Generic;

abstract class TextureBase : Asset, IEquatable<Asset> {
    /// <summary>
    /// IEquatable的实现: 按Key比较
    /// </summary>
    public bool Equals(Asset a) {
        if (a is null) { return false; }
        // Ordinal string comparison of keys, consistent with the hash below, so equal keys always
        // give equal hashes.
        return (this.Key() == a.Key());
    }
    /// <summary>
    /// 虚函数重写: 对象Equal
    /// </summary>
    public override bool Equals(object a) { return Equals(a as Asset); }
    /// <summary>
    /// 虚函数重写: 对象获取哈希值
    /// </summary>
    public override int GetHashCode() { return (this.Key().GetHashCode()); }
    /// <summary>
    /// Drives equality and hashing, so it must not change while the asset sits in a set or
    /// dictionary.
    /// </summary>
    public abstract string Key();
    public abstract IReadOnlyList<string> Aliases();
}
