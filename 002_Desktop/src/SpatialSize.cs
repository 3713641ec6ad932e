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

  /// <summary>
  /// Шкала координат между двумя конечными значениями.
  /// </summary>
  [TypeConverter(typeof(ExpandableObjectConverter))]
  internal sealed class ColorRamp
  {
    /// <summary>
    /// Закрытое поле, стиль перехода.
    /// </summary>
    private EasingType _style;

    /// <summary>
    /// Закрытое поле, хранит координаты.
    /// </summary>
    private Coordinate2D[] _points;

    /// <summary>
    /// Параметры шкалы широты.
    /// </summary>
    private CurveParameters _latitudeCurve;

    /// <summary>
    /// Параметры шкалы долготы.
    /// </summary>
    private CurveParameters _longitudeCurve;
    
    /// <summary>
    /// Начальное значение.
    /// </summary>
    private Coordinate2D _startValue = Coordinate2D.hiv;

    /// <summary>
    /// Конечное значение.
    /// </summary>
    private Coordinate2D _endValue = Coordinate2D.hiv;

    /// <summary>
    /// Количество делений.
    /// </summary>
    private int _divisions = 1;

    /// <summary>
    /// Конструктор, инициализирующий класс.
    /// </summary>
    public ColorRamp(Coordinate2D startValue, Coordinate2D endValue, int divisions, EasingType style)
      : this(startValue, endValue, divisions)
    {
      // The chained constructor has already computed points with the default style. They are
      // computed again once the style is set.
      _style = style;
      Recalculate();
    }

    /// <summary>
    /// Конструктор, инициализирующий класс.
    /// </summary>
    public ColorRamp()
    {
    }
    
    /// <summary>
    /// Конструктор, инициализирующий класс.
    /// </summary>
    public ColorRamp(Coordinate2D startValue, Coordinate2D endValue, int divisions)
    {
      // The divisions are set first so the array is sized before the ends are stored. The points
      // are recomputed once the ends are known.
      SetDivisions(divisions);
      _startValue = startValue;
      _endValue = endValue;
      Recalculate();
    }

    /// <summary>
    /// Конструктор, инициализирующий класс.
    /// </summary>
    public ColorRamp(int divisions, EasingType style)
    {
      // Assigning the field directly skips SetDivisions. Recalculate still sizes the array. A
      // negative count throws when the array is allocated, and 0 gives no points.
      _divisions = divisions;
      _style = style;
      Recalculate();
    }
 
    /// <summary>
    /// Возвращает начальное значение.
    /// </summary>
    public Coordinate2D GetStartValue()
    {
      ColorRamp ramp = this;
      return ramp._startValue;
    }

    /// <summary>
    /// Устанавливает начальное значение.
    /// </summary>
    public void SetStartValue(Coordinate2D value)
    {
      // Points are recomputed only when the value actually changes.
      if (!_startValue.Equals(value))
      {
        _startValue = value;
        Recalculate();
      }
    }

    /// <summary>
    /// Возвращает конечное значение.
    /// </summary>
    public Coordinate2D GetEndValue()
    {
      ColorRamp ramp = this;
      return ramp._endValue;
    }

    /// <summary>
    /// Устанавливает конечное значение.
    /// </summary>
    public void SetEndValue(Coordinate2D value)
    {
      if (!_endValue.Equals(value))
      {
        _endValue = value;
        Recalculate();
      }
    }

    /// <summary>
    /// Возвращает координату по индексу.
    /// </summary>
    [IndexerName("Points")]
    public Coordinate2D this[int index]
    {
      get
      {
        ColorRamp ramp = this;
        // Valid indexes run from 0 to the division count minus 1.
        return ramp._points[index];
      }
    }

    /// <summary>
    /// Возвращает количество делений.
    /// </summary>
    public int GetDivisions()
    {
      ColorRamp ramp = this;
      return ramp._divisions;
    }

    /// <summary>
    /// Устанавливает количество делений.
    /// </summary>
    public void SetDivisions(int divisions)
    {
      if (_divisions != divisions)
      {
        _divisions = divisions;
        _points = new Coordinate2D[_divisions];
        Recalculate();
      }
    }

    /// <summary>
    /// Возвращает стиль перехода.
    /// </summary>
    public EasingType GetStyle()
    {
      ColorRamp ramp = this;
      return ramp._style;
    }

    /// <summary>
    /// Устанавливает стиль перехода.
    /// </summary>
    public void SetStyle(EasingType style)
    {
      if (_style != style)
      {
        _style = style;
        Recalculate();
      }
    }

    /// <summary>
    /// Пересчитывает координаты шкалы.
    /// </summary>
    private void Recalculate()
    {
      // The array is reallocated whenever its length differs from the division count, so each
      // point has one slot.
      if (_points == null || _points.Length != GetDivisions())
      {
        _points = new Coordinate2D[GetDivisions()];
      }
      Latitude startLatitude = _startValue.hjc();
      Latitude endLatitude = _endValue.hjc();
      // Latitude and longitude are interpolated separately over the same number of steps. Point i
      // pairs step i of each.
      double startInterval = (double)startLatitude.ksn();
      _latitudeCurve = new CurveParameters(startInterval, endLatitude.ksn(), GetDivisions());
      _longitudeCurve = new CurveParameters(_startValue.hjb().jce(), _endValue.hjb().jce(), GetDivisions());
      for (int i = 0; i < GetDivisions(); i++)
      {
        _points[i] = new Coordinate2D(new Longitude(_longitudeCurve[i]), new Latitude(_latitudeCurve[i]));
      }
    }

    /// <summary>
    /// Меняет местами начальное и конечное значения.
    /// </summary>
    public void SwapEnds()
    {
      Coordinate2D previous = _startValue;
      _startValue = _endValue;
      _endValue = previous;
      Recalculate();
    }
  }

  /// <summary>
  /// Хранитель вычислительного шейдера.
  /// </summary>
  public sealed class ShaderHost
  {
    /// <summary>
    /// Закрытая структура из двух целых чисел.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 16, Size = 16)]
    private struct IntPair
    {
      /// <summary>
      /// Size = 16 pads the two ints to 16 bytes, since Direct3D 11 constant buffers must be
      /// multiples of 16 bytes.
      /// </summary>
      public int First;
      public int Second;
    }

    /// <summary>
    /// Перечисление стадий шейдера, занимает 4 байта.
    /// </summary>
    public enum ShaderStage : int
    {
      CS_TaskShader = 0
    }

    /// <summary>
    /// Закрытое поле библиотеки шейдеров.
    /// </summary>
    private ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderHost.ShaderStage> _shaderLibrary;

    /// <summary>
    /// Создает библиотеку шейдеров.
    /// </summary>
    private static ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderHost.ShaderStage> CreateShaderLibrary()
    {
      return new ShaderLibrary<WinDX.DXUtils.EmptyEnum, WinDX.DXUtils.EmptyEnum, ShaderHost.ShaderStage>(
        (ID3D11Device)GraphicsDevice.Device11, StringResolver.GetString(1490384713), StringResolver.GetString(1490384648), StringResolver.GetString(1490419578), (string)null,
        new ShaderMacro2[] { CommonShaderMacros.tertiaryShader, TokenSet.SecondaryToken }
       );
    }

    /// <summary>
    /// Выполняет создание библиотеки шейдеров.
    /// </summary>
    public static void Initialize()
    {
      // The library is built on GraphicsDevice.Device11, so the device must exist before this
      // runs.
      CreateShaderLibrary();
    }
  }
