using System;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Представляет кортеж из 3-х объектов
/// </summary>
/// <typeparam name="T0">Тип первого объекта</typeparam>
/// <typeparam name="T1">Тип второго объекта</typeparam>
/// <typeparam name="T2">Тип третьего объекта</typeparam>
internal sealed class Triple<T0, T1, T2>
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T0 first;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T1 second;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly T2 third;

  /// <summary>
  /// Создает новый экземпляр кортежа из 3-х объектов
  /// </summary>
  /// <param name="item0">Первый объект</param>
  /// <param name="item1">Второй объект</param>
  /// <param name="item2">Третий объект</param>
  [DebuggerHidden]
  public Triple(T0 item0, T1 item1, T2 item2)
  {
    this.first = item0;
    this.second = item1;
    this.third = item2;
  }

  /// <summary>
  /// Первый объект
  /// </summary>
  public T0 GetFirst()
  {
    return this.first;
  }

  /// <summary>
  /// Второй объект
  /// </summary>
  public T1 GetSecond()
  {
    return this.second;
  }

  /// <summary>
  /// Третий объект
  /// </summary>
  public T2 GetThird()
  {
    return this.third;
  }

  /// <summary>
  /// Определяет, равен ли указанный кортеж данному экземпляру кортежа
  /// </summary>
  /// <param name="other">Кортеж для сравнения.</param>
  /// <returns>
  /// Истина, если равен. Ложь, если нет.
  /// </returns>
  [DebuggerHidden]
  public override bool Equals(object other)
  {
    Triple<T0, T1, T2> triple = other as Triple<T0, T1, T2>;
    // Reference equality first; the null check follows because a non-tuple argument casts to null.
    if (this == triple)
      return true;
    return triple != null
      && EqualityComparer<T0>.Default.Equals(this.first, triple.first)
      && EqualityComparer<T1>.Default.Equals(this.second, triple.second)
      && EqualityComparer<T2>.Default.Equals(this.third, triple.third);
  }

  /// <summary>
  /// Возвращает хэш-код для этого экземпляра кортежа
  /// </summary>
  /// <returns>Хэш-код 32-разрядного целого числа со знаком.</returns>
  [DebuggerHidden]
  public override int GetHashCode()
  {
    // Hash mixes fields in order with fixed multipliers, so swapping equal-typed fields usually
    // changes the hash; arithmetic overflow wraps in default unchecked context.
    return ((-1933380453 + 
      EqualityComparer<T0>.Default.
        GetHashCode(this.first)) * 
      -1521134295 + 
      EqualityComparer<T1>.Default.GetHashCode(
        this.second)) * 
      -1521134295 + 
      EqualityComparer<T2>.Default.GetHashCode(
        this.third);
  }

  /// <summary>
  /// Returns a string that represents the current object.
  /// </summary>
  /// <returns>
  /// A string that represents the current object.
  /// </returns>
  [DebuggerHidden]
  public override string ToString()
  {
    // Null fields format as empty strings rather than throwing.
    return string.Format((IFormatProvider) null,
      StringResolver.GetString(1490417126),
      this.first?.ToString(), this.second?.ToString(),
      this.third?.ToString());
  }
}
