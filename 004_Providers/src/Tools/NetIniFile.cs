using System;
using System.Collections.Generic;
using System.Text;
using BaseTypes;
using CrossPlatformCpp;
using NoPCL;

namespace Tools
{
  /// <summary>
  /// Класс читает INI файл в виде списка строк, чтобы отслеживать последовательность записей и коментариев.
  ///  +Если записи нет - она добавляется в конец своей секции (секция определяется по [tagname]; если секции нет - она добавляется в конец файла).
  ///  +Если файла нет - он не создается, пока не будет произведена запись.
  /// </summary>
  public class NetIniFile
  {
    /// <summary>
    /// Caches the last section looked up; the index becomes stale if lines are inserted or removed
    /// above that section.
    /// </summary>
    int           m_LastKeyIndex = -1;
    String        m_LastKey      = "";

    PclFile       m_File;

    Encoding m_Encoding = Encoding.UTF8;
    bool          m_bSaveEveryTime;
    bool m_bReaded;
    bool m_bChanged;
    /// <summary>
    /// While above zero, changes are not saved; the last EndTransaction saves once if anything
    /// changed.
    /// </summary>
    int m_TransactionCounter;

    List<String>  m_Text = new List<String>();

    /// <summary>
    /// Создает экземпляр класса (файл еще не обязательно открывать).
    /// </summary>
    /// <param name="file">INI файл</param>
    public NetIniFile(PclFile file, bool saveEveryTime, Encoding defEncoding = null)
    {
      m_File = file;
      m_bSaveEveryTime = saveEveryTime;
      if (defEncoding != null)
        m_Encoding = defEncoding;
    }

    public void BeginTransaction()
    {
      m_TransactionCounter++;
    }
    public void EndTransaction()
    {
      if (m_TransactionCounter > 0)
      {
        m_TransactionCounter--;
        if ((m_TransactionCounter == 0) && m_bChanged)
        {
          SaveText();
        }
      }
    }

    public void Save()
    {
      if (m_bChanged)
        SaveText();
    }

    /// <summary>
    /// Вернет значение переменной bool. Если такого ключа нет - вернет def.
    /// Чтение из файла только при первом обращении.
    /// </summary>
    /// <param name="section">Секция</param>
    /// <param name="name">Имя параметра</param>
    /// <param name="def">Вернет значение по умолчанию, если такого параметра нет</param>
    /// <returns>bool value</returns>
    public bool ReadBool(String section, String name, bool def)
    {
      String v = ReadValue(section, name);
      if (v == null)
        return def;
      // Only "1" is true; any other stored text reads as false.
      return v == "1" ? true : false;
    }

    public bool IsKeyExists(String section, String name)
    {
      return ReadValue(section, name) != null;
    }

    /// <summary>
    /// Запишет параметр bool. Чтение из файла только при первом обращении.
    /// </summary>
    public void WriteBool(String Section, String name, bool v)
    {
      WriteValue(Section, name, v ? "1" : "0");
    }

    /// <summary>
    /// Вернет значение переменной int. Если такого ключа нет - вернет def.
    /// Чтение из файла только при первом обращении.
    /// </summary>
    /// <param name="section">Секция</param>
    /// <param name="name">Имя параметра</param>
    /// <param name="def">Вернет значение по умолчанию, если такого параметра нет</param>
    /// <returns>int value</returns>
    public int ReadInt(String section, String name, int def)
    {
      String v = ReadValue(section, name);
      if (v == null)
        return def;
      return MyStrings.SafeToInt(v);
    }

    /// <summary>
    /// Вернет значение переменной string. Если такого ключа нет - вернет def.
    /// Чтение из файла только при первом обращении.
    /// </summary>
    /// <param name="Section">Секция</param>
    /// <param name="name">Имя параметра</param>
    /// <param name="def">Вернет значение по умолчанию, если такого параметра нет</param>
    /// <returns>string value</returns>
    public String ReadString(String Section, String name, String def)
    {
      String v = ReadValue(Section, name);
      if (v == null)
        return def;
      return v;
    }

    /// <summary>
    /// Вернет значение переменной DateTime. Если такого ключа нет или значение не читается - вернет def.
    /// Чтение из файла только при первом обращении. 
    /// </summary>
    /// <param name="section">Секция</param>
    /// <param name="name">Имя параметра</param>
    /// <param name="def">Вернет значение по умолчанию, если такого параметра нет</param>
    /// <returns>DateTime value</returns>
    public DateTime ReadDateTime(String section, String name, DateTime def)
    {
      try
      {
        // Values are stored as DateTime.ToBinary, so kind and ticks survive the round trip.
        long tmp = def.ToBinary();
        if ( Int64.TryParse(ReadValue(section, name), out tmp) )
          return DateTime.FromBinary(tmp);
      }
      catch { }
      return def;
    }

    public void ClearSection(String key)
    {
      if (!m_bReaded)
        ReadText();

      // The section header stays; only the lines under it are removed.
      int startSecIndex = this.FindKeyOrAdd(key, false);
      if (startSecIndex < 0)
        return;

      int stopSecIndex = m_Text.Count - 1;
      for (int i = startSecIndex + 1, iCount = m_Text.Count; i < iCount; i++)
      {
        String s = m_Text[i];
        if (s.Length > 0 && s[0] == '[')
        {
          stopSecIndex = i - 1;
          break;
        }
      }

      // An empty section, where the next header follows directly, removes nothing and does not
      // mark a change.
      if ((stopSecIndex > startSecIndex) && (stopSecIndex < m_Text.Count))
      {
        m_Text.RemoveRange(startSecIndex + 1, stopSecIndex - startSecIndex);
        OnChanged();
      }
    }

    /// <summary>
    /// Запишет значение DateTime. Чтение из файла только при первом обращении.
    /// </summary>
    public void WriteDateTime(String section, String name, DateTime def)
    {
      WriteValue(section, name, def.ToBinary().ToString());
    }

    /// <summary>
    /// Запишет параметр int. Чтение из файла только при первом обращении.
    /// </summary>
    public void WriteInt(String Section, String name, int v)
    {
      WriteValue(Section, name, v.ToString());
    }

    /// <summary>
    /// Запишет параметр string. Чтение из файла только при первом обращении.
    /// </summary>
    public void WriteString(String Section, String name, String v)
    {
      WriteValue(Section, name, v);
    }

    /// <summary>
    /// Array of name=value in this section.
    /// </summary>
    public Dictionary<String, String> ReadSection(String name)
    {
      if (!m_bReaded)
        ReadText();

      Dictionary<String, String> result = new Dictionary<String, String>();

      int startKeyIndex = this.FindKeyOrAdd(name, false);

      if (startKeyIndex >= 0)
      {
        for (int i = startKeyIndex + 1, iCount = m_Text.Count; i < iCount; i++)
        {
          String s = m_Text[i];
          if (s == "")
            continue;

          if (s[0] == '[')
            break;

          int equalPos = s.IndexOf('=');
          // A line starting with '=' is skipped, and a repeated name keeps its last value.
          if (equalPos > 0)
            result[s.Substring(0, equalPos)] = s.Substring(equalPos + 1);
        }
      }

      return result;
    }

    public void WriteDeviceID(String section, String name, DeviceIDWT dev)
    {
      // Written as eight hex digits, a dot and two hex digits; ReadDeviceID parses this layout.
      WriteValue(section, name, String.Format("{0:X8}.{1:X2}", dev.m_ID.All, (int)dev.m_TunerType));
    }

    public DeviceIDWT ReadDeviceID(String section, String name, ref bool bImportMode, out String err)
    {
      DeviceIDWT res = new DeviceIDWT();
      String val     = this.ReadValue(section, name);
      err            = null;

      try
      {
        if (val != null)
        {
          // A 28-character value is treated as an older layout, is converted on read and sets
          // bImportMode.
          if (val.Length == 28)  // 458891a0e549f70e47911500.21
          {
            bImportMode = true;
            byte[] resB = new byte[14];
            for ( int i = 0; i < 14; i++ )
              Byte.TryParse( val.Substring(i*2, 2), System.Globalization.NumberStyles.HexNumber, null, out resB[i] );

            uint   did = (uint)(resB[3] << 24 | resB[2] << 16 | resB[1] << 8 | resB[0]);
            ETunerTypes t = (ETunerTypes)resB[4];
            ulong   numb = (ulong)resB[12] << 56 | (ulong)resB[11] << 48 | (ulong)resB[10] << 40 | (ulong)resB[9] << 32 | (ulong)resB[8] << 24 | (ulong)resB[7] << 16 | (ulong)resB[6] << 8 | resB[5];
            return new DeviceIDWT((ushort)(((t == ETunerTypes.DVB_T) || (t== ETunerTypes.DVB_S) ? 0 : 0x8000) + (ushort)(numb & 0x7fff)), (ushort)(did & 0xffff), t);
          }
          else
          {
            // Any value that does not match the expected layout, or is too short for it, gives
            // DeviceIDWT.Empty().
            if (uint.TryParse(val.Substring(0, 8), System.Globalization.NumberStyles.HexNumber, null, out res.m_ID.All))
            {
              Byte num;
              if (Byte.TryParse(val.Substring(9, 2), System.Globalization.NumberStyles.HexNumber, null, out num))
              {
                res.m_TunerType = (ETunerTypes)num;
                return res;
              }
            }
          }
        }
      }
      catch
      {
        err = "Error in devID format: " + val;
      }

      return DeviceIDWT.Empty();
    }

    ////////////////////////////////////////////////////////////////////////////////////////////
    //   Internal Functions
    ////////////////////////////////////////////////////////////////////////////////////////////
    int FindKeyOrAdd(String key, bool add)
    {
      // Sections are matched exactly, case included, while value names are matched without regard
      // to case.
      if (key == m_LastKey && m_LastKeyIndex >= 0)
        return m_LastKeyIndex;

      m_LastKey = key;
      key = "[" + key + "]";

      int result = m_Text.IndexOf( key );

      if (result < 0 && add)
      {
        m_Text.Add(key);
        result = m_Text.Count - 1;
      }

      m_LastKeyIndex = result;

      return result;
    }

    void OnChanged()
    {
      m_bChanged = true;
      if (m_bSaveEveryTime && m_TransactionCounter == 0)
        this.SaveText();
    }
    
    int FindValueOrAdd(int keyIndex, String name, bool add, ref String val, String newValueForAdd)
    {
      String lowerName = CfgString.ToLower(name);
      int nameLength = name.Length;

      int pos;
      for (pos = keyIndex + 1; pos < m_Text.Count; pos++)
      {
        String s = m_Text[pos];
        if (s == "")
          continue;
        if (s[0] == '[')
          break;
        int e = s.IndexOf('=');
        // Comparing the position of '=' with the name length first avoids lower-casing lines that
        // cannot match.
        if (e == nameLength && lowerName == CfgString.ToLower( s.Substring(0, e)))
        {
          val = s.Substring(e + 1);
          return pos;
        }
      }

      // Название не найдено
      if (add)
      {
        // New values go at the end of their section, just before the next header, so line order
        // and comments are kept.
        m_Text.Insert(pos, name + "=" + newValueForAdd);
        val = newValueForAdd;
        OnChanged();
        return pos;
      }

      return -1;
    }

    void ReadText()
    {
      m_Text.Clear();

      var lines = m_File.ReadAllLines(m_Encoding);
      if (lines != null)
        m_Text.AddRange(lines);

      // несмотря на ошибки (файла не существует) все равно ставим статус, что файл прочли.
      this.m_bReaded = true;
    }

    void SaveText()
    {
      try
      {
        StringBuilder s = new StringBuilder();
        foreach (var t in m_Text)
          s.AppendLine(t);

        this.m_File.WriteAllTextEnc(s.ToString(), m_Encoding);
        m_bChanged = false;
      }
      catch
      {
      }
    }

    String ReadValue(String key, String name)
    {
      lock (this)
      {
        if (!m_bReaded)
          ReadText();
        
        int i = FindKeyOrAdd(key, false);
        if (i < 0)
          return null;

        String val = null;
        FindValueOrAdd(i, name, false, ref val, "");

        return val;
      }
    }

    void WriteValue(String key, String name, String val)
    {
      lock (this)
      {
        if (!m_bReaded)
          ReadText();

        int i = FindKeyOrAdd(key, true);
        String oldVal = null;
        int valIndex = FindValueOrAdd(i, name, true, ref oldVal, val);

        // Unchanged values do not mark the file as changed; a newly added value was already marked
        // by FindValueOrAdd.
        if (oldVal == val)
          return;

        m_Text[valIndex] = name + "=" + val;
        OnChanged();
      }
    }


  }
}
/* vim: set ts=2 sw=2 et : */
