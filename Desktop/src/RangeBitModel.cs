  /// <summary>
  /// Модель вероятности бита для интервального кодирования.
  /// </summary>
  internal struct RangeBitModel
  {
    /// <summary>
    /// Текущая вероятность.
    /// </summary>
    private uint _probability;

    /// <summary>
    /// Таблица цен.
    /// </summary>
    private static uint[] _prices;

    /// <summary>
    /// Статический конструктор, заполняющий таблицу цен.
    /// </summary>
    static RangeBitModel()
    {
      uint end;
      uint start;
      _prices = new uint[512];
      // The 512 prices fall in bands. For each i, indexes 2^(8-i) up to 2^(9-i)-1 cost (i << 6)
      // plus a share of 64 that falls toward the band's upper end. Example: index 1 costs 512 + 64
      // = 576, index 256 costs 64, and index 511 costs 0. Index 0 is never written and stays 0. A
      // lower index always costs more.
      for (int i = 8; i >= 0; i--)
      {
        start = (uint)(1 << 9 - i - 1);
        end = (uint)(1 << 9 - i);
        for (uint j = start; j < end; j++)
        {
          _prices[(int)j] = (uint)((i << 6) + (int)((end - j) << 6 >> 9 - i - 1));
        }
      }
    }

    /// <summary>
    /// Сбрасывает вероятность.
    /// </summary>
    public void Reset()
    {
      // Probabilities use an 11-bit scale of 0 to 2048, and 1024 is an even chance. The static
      // constructor fills the price table only once for all instances.
      _probability = 1024u;
    }

    /// <summary>
    /// Обновляет вероятность по значению бита.
    /// </summary>
    public void UpdateBit(uint bit)
    {
      if (bit == 0)
      {
        // The shift binds after the subtraction, so this adds (2048 - p) / 32. Example: 1024
        // becomes 1056, while a 1 bit takes 1024 to 992. Each step shrinks to zero near either
        // end, so the value stays between 31 and 2017 and never reaches 0 or 2048.
        _probability += 2048 - _probability >> 5;
      }
      else
      {
        _probability -= _probability >> 5;
      }
    }

    /// <summary>
    /// Кодирует бит.
    /// </summary>
    public void EncodeBit(RangeCoder coder, uint bit)
    {
      // coder.hib is split in the ratio _probability / 2048. A 0 bit keeps the lower share. A 1
      // bit adds that share to hia and keeps the rest.
      uint bound = (coder.hib >> 11) * _probability;
      if (bit == 0)
      {
        coder.hib = bound;
        _probability += 2048 - _probability >> 5;
      }
      else
      {
        coder.hia += bound;
        coder.hib -= bound;
        _probability -= _probability >> 5;
      }
      // Once hib drops below 2^24 it is scaled up by one byte, and him() runs once for that shift.
      // Only one shift happens per bit.
      if (coder.hib < 16777216)
      {
        coder.hib <<= 8;
        coder.him();
      }
    }

    /// <summary>
    /// Возвращает цену кодирования символа.
    /// </summary>
    public uint GetPrice(uint symbol)
    {
      // The symbol must be 0 or 1. For 0 the index is _probability >> 2. For 1, the mask gives
      // 2048 - _probability, so the price is that of the opposite bit. Example: _probability =
      // 1536 prices symbol 0 at index 384 and symbol 1 at index 128.
      int idx = (int)((_probability - symbol ^ -symbol) & 2047u) >> 2;
      return _prices[idx];
    }

    /// <summary>
    /// Возвращает цену по текущей вероятности.
    /// </summary>
    public uint GetPriceFromProbability()
    {
      return _prices[(int)(_probability >> 2)];
    }

    /// <summary>
    /// Возвращает обратную цену.
    /// </summary>
    public uint GetInversePrice()
    {
      // This is the price of the opposite bit and matches GetPrice(1).
      return _prices[(int)(2048u - _probability >> 2)];
    }
  }
