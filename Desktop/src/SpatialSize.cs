using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Vortice.Direct3D11;

/// <summary>
/// Структура размера с шириной и высотой.
/// </summary>
[TypeConverter("DotSpatial.Positioning.Design.SizeDConverter, DotSpatial.Positioning.Design, Culture=neutral, Version=1.0.0.0, PublicKeyToken=b4b0b185210c9dae")]
internal struct SpatialSize : IFormattable, IEquatable<SpatialSize>, IXmlSerializable
{
    /// <summary>
    /// Закрытое поле для хранения значения ширины.
    /// </summary>
    private double _width;

    /// <summary>
    /// Закрытое поле для хранения значения высоты.
    /// </summary>
    private double _height;

    /// <summary>
    /// Конструктор, инициализирующий размер по точке.
    /// </summary>
    public SpatialSize(PointD point)
    {
      _width = point.GetX();
      _height = point.GetY();
    }

    /// <summary>
    /// Конструктор, копирующий другой размер.
    /// </summary>
    public SpatialSize(SpatialSize size)
    {
      _width = size.GetWidth();
      _height = size.GetHeight();
    }

    /// <summary>
    /// Конструктор, принимающий на ввод ширину и высоту.
    /// </summary>
    public SpatialSize(double width, double height)
    {
      _width = width;
      _height = height;
    }

    /// <summary>
    /// Конструктор, принимает на ввод строку и культурную информацию.
    /// </summary>
    /// <exception cref="T:System.FormatException"></exception>
    public SpatialSize(string value, CultureInfo culture)
    {
      // The split runs on every character of the list separator, and exactly two parts must come
      // out. Example: "3, 4" under the invariant culture gives 3 and 4 after trimming. A decimal
      // comma that matches the list separator makes the part count wrong.
      string[] parts = value.Trim().Split(culture.TextInfo.ListSeparator.ToCharArray());
      if (parts.Length != 2)
      {
        throw new FormatException(ErrorMessages.kny());
      }
      _width = Double.Parse(parts[0].Trim(), culture);
      _height = Double.Parse(parts[1].Trim(), culture);
    }

    /// <summary>
    /// Конструктор, читающий размер из XML.
    /// </summary>
    public SpatialSize(XmlReader reader)
    {
      // A struct constructor must assign every field before ReadXml can run on this. The NaN
      // values never survive, because a failed TryParse writes 0.
      _width = Double.NaN;
      _height = Double.NaN;
      ReadXml(reader);
    }

    /// <summary>
    /// Пустой размер.
    /// </summary>
    public static readonly SpatialSize Empty = new SpatialSize(0.0, 0.0);

    /// <summary>
    /// Бесконечный размер.
    /// </summary>
    public static readonly SpatialSize Unbounded = new SpatialSize(Double.PositiveInfinity, Double.PositiveInfinity);

    /// <summary>
    /// Минимальное значение.
    /// </summary>
    public static readonly SpatialSize Minimum = new SpatialSize(Double.MinValue, Double.MinValue);

    /// <summary>
    /// Максимальное значение.
    /// </summary>
    public static readonly SpatialSize Maximum = new SpatialSize(Double.MaxValue, Double.MaxValue);

    /// <summary>
    /// Возвращает ширину.
    /// </summary>
    public double GetWidth()
    {
      SpatialSize size = this;
      return size._width;
    }

    /// <summary>
    /// Возвращает высоту.
    /// </summary>
    public double GetHeight()
    {
      SpatialSize size = this;
      return size._height;
    }

    /// <summary>
    /// Возвращает соотношение сторон.
    /// </summary>
    public double GetAspectRatio()
    {
      SpatialSize size = this;
      // A height of 0 gives infinity, or NaN when the width is also 0.
      return size._width / size._height;
    }
 
    /// <summary>
    /// Проверяет, является ли размер пустым.
    /// </summary>
    public bool IsEmpty()
    {
      SpatialSize size = this;
      // Both sides must be exactly zero. A 0 x 5 size is not empty.
      if (size._width == 0.0)
      {
        SpatialSize other = this;
        return other._height == 0.0;
      }
       return false;
    }

    /// <summary>
    /// Возвращает размер, подогнанный под соотношение сторон другого размера.
    /// </summary>
    public SpatialSize DivideBy(SpatialSize other)
    {
      SpatialSize size = this;
      // Only the ratio of other is used. The sizes are not divided component by component.
      return size.FitToAspect(other.GetWidth() / other.GetHeight());
    }

    /// <summary>
    /// Метод для изменения размера путем увеличения ширины или высоты до заданного соотношения сторон.
    /// </summary>
    public SpatialSize FitToAspect(double aspectRatio)
    {
      // The size only grows, never shrinks. Example: 4x3 (ratio 1.33) fitted to 2.0 becomes 6x3,
      // and fitted to 1.0 becomes 4x4. The equality test is exact on doubles.
      double current = GetAspectRatio();
      if (current == aspectRatio)
      {
        return this;
      }
      if (aspectRatio > current)
      {
        return new SpatialSize(_width + (aspectRatio * GetHeight() - GetWidth()), _height);
      }
      return new SpatialSize(_width, _height + (GetWidth() / aspectRatio - GetHeight()));
    }

    /// <summary>
    /// Возвращает копию размера.
    /// </summary>
    public SpatialSize Clone()
    {
      SpatialSize size = this;
      double width = size._width;
      SpatialSize other = this;
      return new SpatialSize(width, other._height);
    }

    /// <summary>
    /// Форматирует размер с заданным форматом в текущей культуре.
    /// </summary>
    public string FormatWith(string format)
    {
      SpatialSize size = this;
      string formatText = format;
      CultureInfo currentCulture = CultureInfo.CurrentCulture;
      return size.ToString(formatText, currentCulture);
    }

    /// <summary>
    /// Переопределяет функцию Equals.
    /// </summary>
    public override bool Equals(object obj)
    {
      object value = obj;
      if (value is SpatialSize)
      {
        SpatialSize size = this;
        object other = obj;
        // double.Equals treats NaN as equal to NaN, so two NaN sizes compare equal here and
        // through ==.
        return size.Equals((SpatialSize)other);
      }
      return false;
    }

    /// <summary>
    /// Переопределяет функцию GetHashCode.
    /// </summary>
    public override int GetHashCode()
    {
      SpatialSize size = this;
      int width = size._width.GetHashCode();
      SpatialSize other = this;
      // The XOR makes (a, b) and (b, a) share a hash. This is legal but collides for swapped
      // sizes.
      return width ^ other._height.GetHashCode();
    }

    /// <summary>
    /// Переопределенная функция ToString.
    /// </summary>
    public override string ToString()
    {
      SpatialSize size = this;
      string text = StringResolver.GetString(1490367175);
      CultureInfo currentCulture = CultureInfo.CurrentCulture;
      return size.ToString(text, currentCulture);
    }

    /// <summary>
    /// Создает размер из строки в текущей культуре.
    /// </summary>
    public static SpatialSize Parse(string value)
    {
      string text = value;
      CultureInfo currentCulture = CultureInfo.CurrentCulture;
      return new SpatialSize(text, currentCulture);
    }

    /// <summary>
    /// Создает размер из строки в выбранной культуре.
    /// </summary>
    public static SpatialSize Parse(string value, CultureInfo culture)
    {
      string text = value;
      CultureInfo selectedCulture = culture;
      return new SpatialSize(text, selectedCulture);
    }

    /// <summary>
    /// Сравнивает два размера.
    /// </summary>
    public static bool operator ==(SpatialSize left, SpatialSize right)
    {
      SpatialSize other = right;
      return left.Equals(other);
    }

    /// <summary>
    /// Проверяет, различаются ли два размера.
    /// </summary>
    public static bool operator !=(SpatialSize left, SpatialSize right)
    {
      SpatialSize other = right;
      return !left.Equals(other);
    }

    /// <summary>
    /// Складывает два размера.
    /// </summary>
    public static SpatialSize operator +(SpatialSize left, SpatialSize right)
    {
      SpatialSize other = right;
      return left.Add(other);
    }

    /// <summary>
    /// Вычитает два размера.
    /// </summary>
    public static SpatialSize operator -(SpatialSize left, SpatialSize right)
    {
      SpatialSize other = right;
      return left.Subtract(other);
    }

    /// <summary>
    /// Умножает два размера.
    /// </summary>
    public static SpatialSize operator *(SpatialSize left, SpatialSize right)
    {
      SpatialSize other = right;
      return left.Multiply(other);
    }

    /// <summary>
    /// Делит два размера.
    /// </summary>
    public static SpatialSize operator /(SpatialSize left, SpatialSize right)
    {
      SpatialSize other = right;
      return left.Divide(other);
    }

    /// <summary>
    /// Прибавляет другой размер.
    /// </summary>
    public SpatialSize Add(SpatialSize other)
    {
      SpatialSize size = this;
      double width = size._width + other.GetWidth();
      SpatialSize current = this;
      return new SpatialSize(width, current._height + other.GetHeight());
    }

    /// <summary>
    /// Вычитает другой размер.
    /// </summary>
    public SpatialSize Subtract(SpatialSize other)
    {
      SpatialSize size = this;
      double width = size._width - other.GetWidth();
      SpatialSize current = this;
      return new SpatialSize(width, current._height - other.GetHeight());
    }

    /// <summary>
    /// Умножает на другой размер.
    /// </summary>
    public SpatialSize Multiply(SpatialSize other)
    {
      SpatialSize size = this;
      double width = size._width * other.GetWidth();
      SpatialSize current = this;
      return new SpatialSize(width, current._height * other.GetHeight());
    }

    /// <summary>
    /// Делит на другой размер.
    /// </summary>
    public SpatialSize Divide(SpatialSize other)
    {
      SpatialSize size = this;
      double width = size._width / other.GetWidth();
      SpatialSize current = this;
      return new SpatialSize(width, current._height / other.GetHeight());
    }

    /// <summary>
    /// Проверяет, одинаковые ли размеры.
    /// </summary>
    public bool Equals(SpatialSize other)
    {
      SpatialSize size = this;
      if (size._width.Equals(other.GetWidth()))
      {
        SpatialSize current = this;
        return current._height.Equals(other.GetHeight());
      }
      return false;
    }

    /// <summary>
    /// Возвращает строку с текущим размером. 
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider)
    {
      // A provider that is not a CultureInfo is ignored, and the current culture is used instead.
      CultureInfo cultureInfo = formatProvider as CultureInfo ?? CultureInfo.CurrentCulture;
      if (string.IsNullOrEmpty(format))
      {
        format = StringResolver.GetString(1490367175);
      }
      // The format applies to each number separately. The list separator comes from the same
      // culture that Parse splits on.
      return GetWidth().ToString(format, cultureInfo) + cultureInfo.TextInfo.ListSeparator + StringResolver.GetString(1490414976) + GetHeight().ToString(format, cultureInfo);
    }

    /// <summary>
    /// Возвращает схему для сериализации; схема не используется.
    /// </summary>
    XmlSchema IXmlSerializable.GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Записывает ширину и высоту в атрибуты через XmlWriter.
    /// </summary>
    /// <param name="writer">Последовательный выход данных.</param>
    public void WriteXml(XmlWriter writer)
    {
      // The invariant culture keeps stored files the same under any user locale. ReadXml parses
      // with the same culture.
      writer.WriteAttributeString(StringResolver.GetString(1490334702), _width.ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));
      writer.WriteAttributeString(StringResolver.GetString(1490334690), _height.ToString(StringResolver.GetString(1490367041), CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Читает ширину и высоту из атрибутов через XmlReader.
    /// </summary>
    public void ReadXml(XmlReader reader)
    {
      string attribute = reader.GetAttribute(StringResolver.GetString(1490334702));
      NumberStyles styles = NumberStyles.Any;
      CultureInfo invariantCulture = CultureInfo.InvariantCulture;
      // The return value is ignored. A missing or malformed attribute leaves the field at 0, not
      // NaN.
      double.TryParse(attribute, styles, invariantCulture, out _width);
      double.TryParse(reader.GetAttribute(StringResolver.GetString(1490334690)), NumberStyles.Any, CultureInfo.InvariantCulture, out _height);
      // The reader moves past the current node, so the caller resumes after this element.
      reader.Read();
    }
  }

  /// <summary>
  /// Состояние сеанса.
  /// </summary>
  internal sealed class SessionState
  {
    /// <summary>
    /// Владелец.
    /// </summary>
    public LongPoint Owner;

    /// <summary>
    /// Признак закрытия.
    /// </summary>
    public bool IsClosed;
    
    /// <summary>
    /// Сообщения.
    /// </summary>
    public List<Message> Messages = new List<Message>();

    /// <summary>
    /// Конструктор, инициализирующий класс.
    /// </summary>
    public SessionState(LongPoint owner)
    {
      Owner = owner;
      // Two messages fit before the list has to grow.
      Messages.Capacity = 2;
    }
  }

  /// <summary>
  /// Часть сцены.
  /// </summary>
  public sealed class ScenePart
  {
    /// <summary>
    /// Габариты части.
    /// </summary>
    public BoundingBox3 Descriptor;
    
    /// <summary>
    /// Разобранная матрица.
    /// </summary>
    public TileMatrix Parsed;
    public ModelDescriptor Source;
    public ScenePart(ModelDescriptor source)
    {
      Descriptor = source.hfr;
      Source = source;
      Parsed = source.hfs;
    }
    public ScenePart(XElement first, XElement second)
    {
      // This path leaves Source null. Only the ModelDescriptor constructor sets it.
      Parsed = TileMatrix.FromElements(first, second);
      Descriptor = Parsed.Extent.poy;
    }
  }
