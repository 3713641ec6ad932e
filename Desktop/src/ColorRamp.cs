using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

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
    private Coordinate2D _startValue = Coordinate2D.Origin;

    /// <summary>
    /// Конечное значение.
    /// </summary>
    private Coordinate2D _endValue = Coordinate2D.Origin;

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
      Latitude startLatitude = _startValue.GetLat();
      Latitude endLatitude = _endValue.GetLat();
      // Latitude and longitude are interpolated separately over the same number of steps. Point i
      // pairs step i of each.
      double startInterval = (double)startLatitude.ToDegrees();
      _latitudeCurve = new CurveParameters(startInterval, endLatitude.ToDegrees(), GetDivisions());
      _longitudeCurve = new CurveParameters(_startValue.GetLon().ToDegrees(), _endValue.GetLon().ToDegrees(), GetDivisions());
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
