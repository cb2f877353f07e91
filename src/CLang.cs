/*
 * Loads localized UI texts from sectioned, INI-like .lng files and applies them to WinForms forms.
 * Init reads the [version] header and then the caller's main section, whose globals and forms
 * lists name the sub-sections to load. Globals are merged into one lookup table served by the
 * indexer, while each form gets its own table used by GetFormText and LocalizeForm. A sibling file
 * whose extension ends in an extra underscore is loaded the same way when present and overrides
 * matching keys. Looked-up values have backslash escapes expanded and %s/%d placeholders filled.
 * LocalizeForm can also write a form's current texts and layout into a .lng-format file in the log
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

namespace DuplicateRemover
{
  // lng file format
  //
  // ;' это комментарий
  //
  // [имя_секции.секция_имя]
  //name1 = "знач1"
  //name2 = "knbb, jbghjb" ; комментарий 
  //name3 = "knbb, jbghjb" ; комментар2ий 
  //
  // [имя_секции.секция_имя]
  //name1 = "знач1"
  //name2 = "knbb, jbghjb" ; комментарий 
  //name3 = "knbb, jbghjb" ; комментар2ий "
  //
  // .. и т.д.
  // если значение имеет двойную кавычку, то ее вводят так(как в языке pascal, например):
  // name = " ""string"" " ; здесь сожержится: "string"
  // но "одиночных" двойных кавычек не должно быть. Вообще кавычки разрешены только в начале строки и в конце,
  // перед комментарием
  //
  // первая секция всегда такая:
  // [version]
  //signature = "braveBex.LangLngFile" ; сигнатура(главное, чтобы была) имя задается в константах этого харника
  //langid = "RU" ; это ид языка (двухбуквенный, задается пользователем, но должен быть уникальным)
  //lang = "Русский" ; язык (как будет отображаться в менюшке)
  // далее идет секция[ид.имя_секции]
  //forms = "имя_формы1, имя_формы2, ..." ; имена секций для форм (разделитель - запятые)
  //globals = "имя_секции1, имя_секции12, ..." ; имена секций для констант (разделитель - запятые)
  //
  // в секции секториях информация строится стандарно
  //
  // еще существует секация [ид.имя_секции] в ней могут быть перечислены имена секций типа
  // [ид.имя_секции.имя_формы] для индивидуальной настройки отображения некоторых форм
  internal class CLang
  {
    private const string dbgMODULENAME = "CLang";

    // константы, задающие формат файла
    private const string STR_COMMENTS = @";'";
    /// <summary>
    /// Compared case-sensitively with the signature value in [version]; a file whose signature
    /// differs is rejected by both Init and GetAvailableLangs.
    /// </summary>
    private const string STR_SIGNATURE = "braveBex.LangLngFile";
    private const string SECTION_VERSION = "version";
    private const string PARAM_SIGNATURE = "signature";
    private const string PARAM_LANG_ID = "langid";
    private const string PARAM_LANG_NAME = "lang";
    private const string PARAM_FORMS = "forms";
    private const string PARAM_GLOBAL = "globals";
    /// <summary>
    /// Optional key in the main section; an integer 1, 2 or 3 (the EDumpForm values other than
    /// dumpNull) switches form dumping on, and anything else leaves it off.
    /// </summary>
    private const string PARAM_DUMP_FORMS = "dumpforms";
    // конец констант, задающих формат файла

    private Dictionary<string, string> m_mapGlobals = null;
    /// <summary>
    /// Outer key is the lowercased form section name as listed in forms; inner keys are lowercased
    /// entry names such as ".text" or "panel1.ok.left". The globals table above uses lowercased
    /// names as well.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> m_mapmapForms = null;
    private string m_filename = "";
    private string m_langID = "";
    private string m_langName = "";
    /// <summary>
    /// Kept so LocalizeForm can reload the same file and DumpForm can write a matching [main.form]
    /// header.
    /// </summary>
    private string m_MainSection = "";
    /// <summary>
    /// Last write time of the base file at load; LocalizeForm compares it with the current one to
    /// reload an edited file.
    /// </summary>
    private DateTime m_dtLMT = DateTime.MinValue;
    /// <summary>
    /// Set from dumpforms in Init and reset to dumpNull when Init starts.
    /// </summary>
    private EDumpForm m_eDumpForms = EDumpForm.dumpNull;

    private char[] m_arComments = STR_COMMENTS.ToCharArray();

    // свойство для отладки
    public bool DebugTexts { get; set; }

    /// <summary>
    /// Returns the global text for sLID, looked up lowercased. Before a successful Init, and
    /// whenever the key is missing, the id itself is returned, so a missing translation shows up as
    /// its key. Example: a value "Found %d files" with argument 12 gives "Found 12 files".
    /// </summary>
    public string this[string sLID, params object[] args]
    {
      get
      {
        if (m_mapGlobals == null) return sLID;
        try
        {
          string sVal = m_mapGlobals[sLID.ToLower()];
          // An empty params array has upper bound -1 and lower bound 0, so this test means at
          // least one argument. sprintf1 expands escapes itself, so either branch expands them
          // exactly once.
          if (args.GetUpperBound(0) >= args.GetLowerBound(0))
            sVal = sprintf1(sVal, args);
          else
            sVal = sprintf2(sVal);
          // In debug mode every text taken from the file is wrapped in exclamation marks, e.g.
          // "OK" becomes "!OK!", so on-screen text without them did not come from the file.
          if (DebugTexts)
            sVal = "!" + sVal + "!";
          return sVal;
        }
        catch (Exception e)
        {
          Globals.Log.Error("CLang.[]", e, sLID);
          return sLID;
        }
      }
    }

    /// <summary>
    /// Works like the indexer but reads from the table of one form section, matched lowercased
    /// against the names listed in forms. An empty section name, an unloaded object, an unknown
    /// section or a missing key each log and return sLID unchanged.
    /// </summary>
    public string GetFormText(string sSection, string sLID, params object[] args)
    {
      Dictionary<string, string> map = null;
      if (string.IsNullOrEmpty(sSection))
      {
        Globals.Log.Assert(false, "CLang.GetFormText", "sSection");
        return sLID;
      }
      if (m_mapmapForms == null)
      {
        Globals.Log.Assert(false, "CLang.GetFormText", "m_mapmapForms");
        return sLID;
      }
      m_mapmapForms.TryGetValue(sSection.ToLower(), out map);
      if (map == null)
      {
        Globals.Log.ErrorFormat("CLang.GetFormText", 0, "No section({0}) in lang file", sSection);
        return sLID;
      }
      try
      {
        string sVal = map[sLID.ToLower()];
        if (args.GetUpperBound(0) >= args.GetLowerBound(0))
          sVal = sprintf1(sVal, args);
        else
          sVal = sprintf2(sVal);
        if (DebugTexts)
          sVal = "!" + sVal + "!";
        return sVal;
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.[]", e, sLID);
        return sLID;
      }
    }

    public string Filename { get { return m_filename; } }
    public string LangID { get { return m_langID; } }
    public string LangName { get { return m_langName; } }

    /// <summary>
    /// Returns the object to its unloaded state, in which the indexer and GetFormText hand back ids
    /// unchanged. Init calls it first, so a failed Init leaves no data from an earlier file.
    /// </summary>
    private void Done()
    {
      m_mapGlobals = null;
      m_mapmapForms = null;
      m_filename = "";
      m_langID = "";
      m_langName = "";
      m_MainSection = "";
      m_dtLMT = DateTime.MinValue;
      m_eDumpForms = EDumpForm.dumpNull;
      m_arComments = STR_COMMENTS.ToCharArray();
    }

    // читает файл и заполняет внутренние массивы
    // sMainSection - секция, которая будет основной (обычно, имя приложения)
    public bool
    Init(
        string sFilename
      , string sMainSection
      , bool bLogEmptyWarnings = true
      )
    {
      // Init works on locals and copies them into the fields only after every listed section was
      // read, so each early return false leaves the object empty as Done left it.
      bool bRetVal = false;
      Dictionary<string, string> mapGlobals = null;
      Dictionary<string, Dictionary<string, string>> mapmapForms = null;
      try
      {
        Done();

        // 1) читаем секцию версии
        Dictionary<string, string> map =
          ReadSection(sFilename, SECTION_VERSION);
        // ReadSection returns null both for an unreadable file and for a file without a [version]
        // section.
        if (map == null)
        { // такой секции(или файла) нет!
          Globals.Log.Error("CLang.Init", 0, "file \"" + sFilename + "\" has no version section");
          return false;
        }
        string sSignature = "";
        if (map.ContainsKey(PARAM_SIGNATURE)) sSignature = map[PARAM_SIGNATURE];
        string sLangID = "";
        if (map.ContainsKey(PARAM_LANG_ID)) sLangID = map[PARAM_LANG_ID];
        string sLangName = "";
        if (map.ContainsKey(PARAM_LANG_NAME)) sLangName = map[PARAM_LANG_NAME];
        // The signature must match exactly, and langid and lang must both be non-empty.
        if (string.Compare(sSignature, STR_SIGNATURE) != 0
            || sLangID.Length == 0 || sLangName.Length == 0)
        {
          Globals.Log.Error("CLang.Init", 0,
            sprintf1(
                "file \"%s\" has no(or wrong) signature or lang or langid in [version] section",
                sFilename)
          );
          return false;
        }

        // 2) читаем секцию language
        map = ReadSection(sFilename, sMainSection);
        // The main section is named by the caller, e.g. Init("ru.lng", "App") reads [App]; its
        // globals, forms and dumpforms keys drive the rest of the load.
        if (map == null)
        { // такой секции(или файла) нет!
          Globals.Log.Error("CLang.Init", 0,
            sprintf1(
                "file \"%s\" has no [%s] section",
                sFilename, sMainSection)
          );
          return false;
        }
        // имена секций констант
        string sSectionGlobal = (map.ContainsKey(PARAM_GLOBAL) ? map[PARAM_GLOBAL] : "");
        // Missing lists are only logged, and not even that when bLogEmptyWarnings is false, as it
        // is for the overlay file.
        if (sSectionGlobal.Length == 0 && bLogEmptyWarnings)
          Globals.Log.Error("CLang.Init", 0,
            sprintf1(
                "file \"%s\" has no (or empty) [%s].texts",
                sFilename, sMainSection)
          );
        // имена секций форм
        string sSectionForms = (map.ContainsKey(PARAM_FORMS) ? map[PARAM_FORMS] : "");
        if (sSectionForms.Length == 0 && bLogEmptyWarnings)
          Globals.Log.Warning("CLang.Init",
            sprintf1(
                "file \"%s\" has no (or empty) [%s].forms",
                sFilename, sMainSection)
          );

        m_eDumpForms = EDumpForm.dumpNull;
        string sDumpForm = (map.ContainsKey(PARAM_DUMP_FORMS) ? map[PARAM_DUMP_FORMS] : "");
        int nDumpFormVal;
        // Non-numeric values and numbers outside 1..3 leave dumping off; e.g. dumpforms = "2"
        // selects dumpTexts.
        if (sDumpForm.Length > 0 && int.TryParse(sDumpForm, out nDumpFormVal))
        {
          if (nDumpFormVal == (int)EDumpForm.dumpAll ||
              nDumpFormVal == (int)EDumpForm.dumpTexts ||
              nDumpFormVal == (int)EDumpForm.dumpNotEmptyTexts)
          {
            m_eDumpForms = (EDumpForm)nDumpFormVal;
            Globals.Log.Warning("CLang.Init", "The forms will be dumped when they will appear");
          }
        }

        // 3) читаем константы
        mapGlobals = new Dictionary<string, string>();
        // globals is a comma-separated list of sub-section names; each name N is read from
        // [main.N], e.g. "common, errors" reads [App.common] and [App.errors].
        if (sSectionGlobal.Length > 0)
        {
          string[] arSections = sSectionGlobal.Split(",".ToCharArray());
          for (int i = arSections.GetLowerBound(0); i <= arSections.GetUpperBound(0); i++)
          {
            string sSection = arSections[i].Trim();
            // An empty item, such as the middle one in "a,,b" or the one after a trailing comma,
            // fails the whole load.
            if (sSection.Length == 0)
            {
              Globals.Log.Error("CLang.Init", 0,
                sprintf1("file \"%s\" has error in [%s].texts"
                  , sFilename, sMainSection)
              );
              return false;
            }
            // All global sections fill one shared table, so a key repeated in a later section is
            // logged by ReadSection and the first value is kept.
            if (!ReadSection(sFilename, sMainSection + "." + sSection, mapGlobals))
            {
              Globals.Log.Error("CLang.Init", 0,
                sprintf1(
                  "Error readig section [%s] in file \"%s\"",
                  sMainSection + "." + sSection, sFilename)
              );
              return false;
            }
          }
        }

        // 4) читаем формочки
        mapmapForms = new Dictionary<string, Dictionary<string, string>>();
        // Forms are listed the same way, but each section gets its own table keyed by its
        // lowercased name; listing the same form twice makes Add throw, which the catch below
        // turns into a failed, cleared load.
        if (sSectionForms.Length > 0)
        {
          string[] arSections = sSectionForms.Split(",".ToCharArray());
          for (int i = arSections.GetLowerBound(0); i <= arSections.GetUpperBound(0); i++)
          {
            string sSection = arSections[i].Trim();
            if (sSection.Length == 0)
            {
              Globals.Log.Error("CLang.Init", 0,
                sprintf1("file \"%s\" has error in [%s].forms"
                  , sFilename, sMainSection)
              );
              return false;
            }
            map = ReadSection(sFilename, sMainSection + "." + sSection);
            if (map == null)
            {
              Globals.Log.Error("CLang.Init", 0,
                sprintf1("Error readig section [%s] in file //%s//",
                  sMainSection + "." + sSection, sFilename)
              );
              return false;
            }
            mapmapForms.Add(sSection.ToLower(), map);
          }
        }
        // все секции считали нормально, запоминаем информацию
        m_mapGlobals = mapGlobals;
        // From here on the object serves lookups, whether or not an overlay file is found.
        m_mapmapForms = mapmapForms;
        m_filename = sFilename;
        m_langID = sLangID;
        m_langName = sLangName;
        m_MainSection = sMainSection;
        // The time stamp is that of the base file only; writing to the overlay does not trigger
        // LocalizeForm's reload.
        m_dtLMT = GetLMT(m_filename);
        bRetVal = true;

        // вместе с ней считаем _ файл, если он есть
        CLang lang = null;
        // Overlay file: the same path with an underscore appended to the extension, e.g.
        // C:\app\ru.lng gives C:\app\ru.lng_. An extension already ending in '_' is not probed, so
        // loading the overlay does not recurse further.
        string sExt = Path.GetExtension(sFilename);
        if (!string.IsNullOrEmpty(sExt) && sExt[sExt.Length - 1] != '_')
        {
          sExt = Path.GetDirectoryName(sFilename) + "\\" +
                 Path.GetFileNameWithoutExtension(sFilename) + sExt + "_";
          if (File.Exists(sExt))
          {
            lang = new CLang();
            // The overlay is a complete lng file of its own: it needs its own [version] and main
            // section, and it is loaded with empty-list warnings off.
            if (!lang.Init(sExt, sMainSection, false))
              lang = null;
            // Its langid must match this file's exactly, case included, otherwise it is ignored
            // with an error.
            if (lang != null && string.Compare(LangID, lang.LangID) != 0)
            {
              Globals.Log.Error("CLang.Init", 0, "LangPlus.LangID(" + lang.LangID + ") != LangID(" + LangID + ")");
              lang = null;
            }
          }
        }
        if (lang != null)
        {
          // Overlay globals replace base globals with the same key or are added as new ones.
          foreach (KeyValuePair<string, string> kvp in lang.m_mapGlobals)
          {
            if (m_mapGlobals.ContainsKey(kvp.Key))
              m_mapGlobals.Remove(kvp.Key);
            m_mapGlobals.Add(kvp.Key, kvp.Value);
          }
          // Form sections present only in the overlay are adopted whole; for sections in both
          // files, overlay entries replace or add to base entries one by one, so a base value
          // survives unless the overlay redefines it.
          foreach (KeyValuePair<string, Dictionary<string, string>> kvp in
                    lang.m_mapmapForms)
          {
            if (!m_mapmapForms.ContainsKey(kvp.Key))
              m_mapmapForms.Add(kvp.Key, kvp.Value);
            else
            {
              Dictionary<string, string> tmp = m_mapmapForms[kvp.Key];
              foreach (KeyValuePair<string, string> kvp1 in kvp.Value)
              {
                if (tmp.ContainsKey(kvp1.Key))
                  tmp.Remove(kvp1.Key);
                tmp.Add(kvp1.Key, kvp1.Value);
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.Init", e);
        Done();
      }
      return bRetVal;
    }

    // проверяет файл языка AppPath+Options.LangFilename
    // Если его нет (или язык в нем другой), то ищет в sDir файл с языком Options.LangID
    // Если и его нет - делает запись в лог и возвращает результат false
    public bool InitEx(string sDir, string sMainSection)
    {
      // Options.LangID defaults to "EN" and is saved back when empty. The loop makes at most two
      // passes: the first tries the remembered Options.LangFilename; if that fails to load or
      // holds another language (compared case-insensitively), the file is excluded and the second
      // pass searches sDir for a file whose langid equals sLID exactly.
      string sLID = null;
      string sFn = null;
      string sIgnoreFn = null;
      try
      {
        bool bNeedAnotherLang = false;
        sLID = Globals.Options.LangID;
        if (string.IsNullOrEmpty(sLID))
        {
          sLID = "EN";
          Globals.Options.LangID = sLID;
        }
        sFn = Globals.Options.LangFilename;
        do
        {
          bNeedAnotherLang = false;
          if (string.IsNullOrEmpty(sFn))
          {
            foreach (TLang tlang in GetAvailableLangs(sDir, sIgnoreFn))
            {
              if (tlang.sLangID == sLID)
              {
                sFn = tlang.sNameExt;
                break;
              }
            }
            if (string.IsNullOrEmpty(sFn))
            {
              Globals.Log.Error("CLang.InitEx", 0, "Cant find lang file by langID = " + sLID);
              return false;
            }
            // Only the bare file name is stored in Options, and it is joined to Globals.AppPath
            // when opened.
            if (!Init(Globals.AppPath + "\\" + sFn, sMainSection))
            {
              sFn = "";
              return false;
            }
            Globals.Options.LangFilename = sFn;
          }
          else
          {
            if (!Init(Globals.AppPath + "\\" + sFn, sMainSection))
            {
              sIgnoreFn = sFn;
              sFn = "";
              bNeedAnotherLang = true;
            }
            else if (string.Compare(LangID, sLID, true) != 0)
            {
              sIgnoreFn = sFn;
              sFn = "";
              // A file in another language did load, so it is unloaded before the search for the
              // right one.
              Done();
              bNeedAnotherLang = true;
            }
          }
        } while (bNeedAnotherLang);
      }
      catch (Exception ex)
      {
        Globals.Log.Error("CLang.InitEx", ex);
        return false;
      }
      return true;
    }

    // находит файлы в директории sDir, соответствующие шаблону (*.lng).
    // сразу пробегает по папке и открывает найденные файлы. читает заголовок, чтобы определить LangID.
    // Затем закрывает файл.
    // все данные по файлу складываются в массив и возвращается этот массив
    // таким образом он возволяет не открывать для каждого файла полноценный класс CLang
    public static List<TLang> GetAvailableLangs(string sDir)
    {
      return GetAvailableLangs(sDir, null);
    }
    /// <summary>
    /// Reads only [version] of each candidate and returns a TLang per valid file; invalid files are
    /// logged and left out. Returns null rather than an empty list when nothing qualifies or the
    /// directory cannot be listed.
    /// </summary>
    public static List<TLang> GetAvailableLangs(string sDir, string sIgnoreNameExt)
    {
      string[] arFiles = null;
      List<TLang> ar = new List<TLang>();
      try
      {
        // A three-letter extension pattern also matches longer extensions starting with .lng, so
        // .lng_ overlay files are returned too and are filtered below; sIgnoreNameExt drops one
        // more file by name, compared case-insensitively.
        arFiles = Directory.GetFiles(sDir, "*.lng");
        if (arFiles == null) return null;
        for (int i = 0; i < arFiles.Length; i++)
        {
          string sExt = Path.GetExtension(arFiles[i]);
          string sFileName = Path.GetFileName(arFiles[i]);
          Dictionary<string, string> map = null;
          string sSignature = null;
          string sLangID = null;
          string sLangName = null;
          if (string.Compare(sExt, ".lng_", true) != 0
            && (string.IsNullOrEmpty(sIgnoreNameExt) || string.Compare(sIgnoreNameExt, sFileName, true) != 0))
          { // пропускаем _ файлы
            map = ReadSection(arFiles[i], SECTION_VERSION);
            if (map == null)
            {
              Globals.Log.Error("CLang.GetAvailableLangs", 0,
                "file \"" + arFiles[i] + "\" has no version section");
            }
            else
            {
              if (map.ContainsKey(PARAM_SIGNATURE)) sSignature = map[PARAM_SIGNATURE];
              if (map.ContainsKey(PARAM_LANG_ID)) sLangID = map[PARAM_LANG_ID];
              if (map.ContainsKey(PARAM_LANG_NAME)) sLangName = map[PARAM_LANG_NAME];
              if (!string.IsNullOrEmpty(sSignature) && string.Compare(sSignature, STR_SIGNATURE) == 0
                  && !string.IsNullOrEmpty(sLangID) && !string.IsNullOrEmpty(sLangName))
              {
                ar.Add(new TLang(sLangID, sLangName, sFileName));
              }
              else
              {
                Globals.Log.Error("CLang.GetAvailableLangs", 0, sprintf1(
                    "file \"%s\" has no(or wrong) signature or lang or langid in [version] section",
                    arFiles[i])
                );
              }
            }
          }
        } // for
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.GetAvailableLangs", e);
      }
      return ar.Count == 0 ? null : ar;
    }

    /// <summary>
    /// Returns a fresh table, or null when the section was not found or the file could not be read.
    /// </summary>
    private static Dictionary<string, string> ReadSection(string sFilename, string sFindSection)
    {
      Dictionary<string, string> map = new Dictionary<string, string>();
      if (!ReadSection(sFilename, sFindSection, map))
        return null;
      return map;
    }
    /// <summary>
    /// Scans the file from the top for the section named sFindSection (case-insensitive), adds its
    /// name=value entries to map and stops at the next header. Returns true when the section was
    /// found, even if it is empty; the caller's map keeps whatever was added before a failure. A
    /// malformed header before or right after the wanted section aborts with false, while bad entry
    /// lines inside it are logged and skipped.
    /// </summary>
    private static bool ReadSection(string sFilename, string sFindSection, Dictionary<string, string> map)
    {
      bool bFilled = false;
      System.IO.StreamReader sr = null;
      try
      {
        bool bSectionFound = false;
        int nLineCounter = 0; // счетчик строк в файле(чтобы сообщать)
        sr = new System.IO.StreamReader(sFilename);
        while (!sr.EndOfStream)
        {
          string sLine = sr.ReadLine();
          sLine = sLine.Trim();
          nLineCounter++;
          // Lines whose first character is ';' or an apostrophe are comments; the check runs after
          // trimming, so indented comments count too.
          if (sLine.Length == 0 || STR_COMMENTS.IndexOf(sLine[0]) != -1) // пустая строка или коммент
            continue;
          if (sLine[0] == '[')
          { // новая секция
            int nCloser = sLine.IndexOf(']');
            if (nCloser == -1)
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                string.Format("symbol \"]\" is absent, line = {0}, file = \"{1}\"", nLineCounter, sFilename));
              return false;
            }
            // Only the text between '[' and the first ']' is the name, e.g. "[ App.main ] ; x"
            // gives "App.main".
            string sSectionFound = sLine.Substring(1, nCloser - 1).Trim();
            if (sSectionFound.Length == 0)
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                string.Format("empty section name, line - {0}, file = \"{1}\"", nLineCounter, sFilename));
              return false;
            }
            sLine = sLine.Substring(nCloser + 1).Trim();
            // After ']' nothing but a comment may follow.
            if (sLine.Length != 0 && STR_COMMENTS.IndexOf(sLine[0]) == -1)
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                string.Format("\"{0}\" is not the comment, line - {1}, file = \"{2}\"", sLine, nLineCounter, sFilename));
              return false;
            }

            // Checked only after the header was validated, so a malformed header right after the
            // wanted section still fails the read.
            if (bSectionFound)
            { // если мы уже отработали нужную секцию, и тут опять секция - можно выходить
              break;
            }
            if (string.Compare(sSectionFound, sFindSection, true) == 0)
            {
              bSectionFound = true;
            }
          }
          else
          { // внутри секции что-то написано
            if (!bSectionFound) continue; // секция, которую мы ищем, еще не найдена - идем дальше
            // ищем линейку name=value
            int nEqualPos = sLine.IndexOf('=');
            // The first '=' splits the line, so names cannot contain '=' while quoted values can.
            if (nEqualPos == -1)
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                sprintf1("symbol \"=\" is absent, line = %d, file = \"%s\"",
                  nLineCounter, sFilename));
              continue;
            }
            string sName = sLine.Substring(0, nEqualPos).Trim();
            string sVal = sLine.Substring(nEqualPos + 1).Trim();
            if (sName.Length == 0)
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                sprintf1("Const's name does not exist, line - %d, file = \"%s\"",
                  nLineCounter, sFilename));
              continue;
            }
            // The comment is cut before unquoting, with quotes respected, e.g. name = "a;b" ; note
            // yields "a;b" with its quotes.
            sVal = RemoveComment(sVal).Trim();
            // A line with nothing after '=' is rejected, but a quoted empty value "" passes and
            // becomes an empty string.
            if (sVal.Length == 0)
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                sprintf1("Const's value does not exist, line - %d, file = \"%s\"",
                  nLineCounter, sFilename));
              continue;
            }
            string sErr;
            if (!UnQuoteString(ref sVal, out sErr))
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                sprintf1("Syntactic error - \"%s\", line - %d, file = \"%s\"",
                  sErr, nLineCounter, sFilename));
              continue;
            }
            // теперь имя меняем на lowercase, чтобы было нечувствительно к регистрам
            sName = sName.ToLower();
            // Names are stored lowercased, so lookups must lowercase too; the first definition of
            // a name wins.
            if (map.ContainsKey(sName))
            {
              Globals.Log.Error("CLang.ReadSection", 0,
                sprintf1("declaration of constant \"%s\" repeats in a line %d of \"%s\" file",
                  sName, nLineCounter, sFilename)
              );
              continue;
            }
            map.Add(sName, sVal);
          }
        }
        if (bSectionFound) bFilled = true;
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.ReadSection", e, sFilename);
      }
      finally
      {
        if (sr != null) sr.Close();
      }
      return bFilled;
    }

    /// <summary>
    /// Lets callers change the dump mode after Init; LocalizeForm reads it on each call.
    /// </summary>
    public EDumpForm DumpFormMode { get { return m_eDumpForms; } set { m_eDumpForms = value; } }
    /// <summary>
    /// Writes the form's current texts, and for dumpAll its client size and control bounds, as a
    /// [main.FormName] section into LogFolder\FormName.lng, replacing any earlier dump. Entries use
    /// the key shapes LocalizeForm looks up. Errors are only logged.
    /// </summary>
    private void DumpForm(Form frm, EDumpForm nDump)
    {
      if (nDump == EDumpForm.dumpNull)
        return;
      StreamWriter sw = null;
      try
      {
        sw = new StreamWriter(Globals.LogFolder + @"\" + frm.Name + ".lng", false, Encoding.UTF8);
        List<string> lines = new List<string>();
        // The header is written directly, so it takes no part in the '=' alignment.
        sw.WriteLine("[" + m_MainSection + "." + frm.Name + "]");
        string sText = EncodeText(frm.Text);
        // For dumpNotEmptyTexts empty texts are skipped; the other modes write them as "".
        if (sText.Length > 0 || nDump != EDumpForm.dumpNotEmptyTexts)
          lines.Add(".Text =\"" + sText + "\"");
        if (nDump == EDumpForm.dumpAll)
          lines.Add(".ClientSize =\"Width=" + frm.ClientSize.Width.ToString() + ",Height=" + frm.ClientSize.Height.ToString() + "\"");
        foreach (KeyValuePair<string, Control> kvp in DumpForm_SortControls(frm.Controls))
        {
          DumpForm_DumpControl(lines, "", kvp.Value, nDump);
        }
        DumpForm_WriteLines(sw, lines);
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.PROCNAME", e);
      }
      finally
      {
        if (sw != null)
          sw.Close();
      }
    }

    /// <summary>
    /// Orders controls top to bottom, then left to right, so the dump follows screen order. Keys
    /// are zero-padded Top and Left plus the collection index padded with spaces, e.g. Top 8, Left
    /// 120, index 2 gives "00008.00120.  2"; the index keeps controls at the same position apart.
    /// </summary>
    private SortedList<string, Control> DumpForm_SortControls(Control.ControlCollection colControls)
    {
      SortedList<string, Control> sorted = new SortedList<string, Control>();
      int nIndex = 0;
      foreach (Control ctl in colControls)
      {
        string sTop = ctl.Top.ToString().PadLeft(5, '0') + "." + ctl.Left.ToString().PadLeft(5, '0') + "." + nIndex.ToString().PadLeft(3);
        if (ctl is CLangControl)
          sTop = "Z"; // lang controls have last position
        sorted.Add(sTop, ctl);
        nIndex++;
      } // foreach (Control ctlT in fr.Controls)
      return sorted;
    }

    /// <summary>
    /// Appends lines for one control and its descendants; sPrefix grows into a dotted path such as
    /// "panel1.ok", matching the key path LocalizeFormControl builds. A CLangControl is written
    /// from its own dictionary as path.key entries, and its children are not visited.
    /// </summary>
    private void DumpForm_DumpControl(List<string> lines, string sPrefix, Control ctl, EDumpForm nDump)
    {
      sPrefix = sPrefix + (sPrefix.Length > 0 ? "." : "") + ctl.Name;
      if (nDump == EDumpForm.dumpAll)
      {
        lines.Add(";");
        // dumpAll puts comment lines carrying the control's type name before each control;
        // ReadSection skips them.
        lines.Add(";" + ctl.GetType().ToString());
      }
      // если это CLangControl - попросим у него диктио, и будем записывать из него, иначе обычные свойства
      CLangControl lctl = ctl as CLangControl;
      if (lctl != null)
      {
        Dictionary<string, string> map = lctl.GetDictionary();
        foreach (string sKey in map.Keys)
        {
          lines.Add(sPrefix + "." + sKey + "=\"" + EncodeText(map[sKey]) + "\"");
        }
      }
      else
      {
        string sText = EncodeText(ctl.Text);
        if (sText.Length > 0 || nDump != EDumpForm.dumpNotEmptyTexts)
          lines.Add(sPrefix + "=\"" + sText + "\"");
        if (nDump == EDumpForm.dumpAll)
        {
          lines.Add(sPrefix + ".Bounds=\"Left=" + ctl.Left.ToString()
            + ",Top=" + ctl.Top.ToString() + ",Width=" + ctl.Width.ToString()
            + ",Height=" + ctl.Height.ToString() + "\"");
          // AutoSize is written only when it is on, so the value written is always 1.
          if (ctl.AutoSize)
            lines.Add(sPrefix + ".AutoSize=" + (ctl.AutoSize ? "1" : "0"));
        }
      }

      if (lctl == null)
      {
        foreach (KeyValuePair<string, Control> kvp in DumpForm_SortControls(ctl.Controls))
        {
          DumpForm_DumpControl(lines, sPrefix, kvp.Value, nDump);
        }
      }
    }

    /// <summary>
    /// Pads each name so every '=' lands in the same column, one past the furthest '=' found.
    /// Example: "a=..." (at 1) and "panel1.ok=..." (at 9) both get their '=' at column 10. Lines
    /// without '=' or starting with it are written unchanged.
    /// </summary>
    private void DumpForm_WriteLines(StreamWriter sw, List<string> lines)
    {
      if (lines.Count == 0)
        return;
      int[] pos = new int[lines.Count];
      int nMaxPos = 0;
      for (int i = 0; i < lines.Count; i++)
      {
        pos[i] = lines[i].IndexOf('=');
        if (nMaxPos < pos[i])
          nMaxPos = pos[i];
      }
      nMaxPos++;
      for (int i = 0; i < lines.Count; i++)
      {
        string sLine = lines[i];
        if (pos[i] > 0 && pos[i] < nMaxPos)
          sLine = sLine.Substring(0, pos[i]).PadRight(nMaxPos) + sLine.Substring(pos[i]);
        sw.WriteLine(sLine);
      }
    }

    /// <summary>
    /// Reverses the unescaping done on reading: backslashes are doubled first so the escapes added
    /// afterwards are not doubled again, CRLF becomes \n before lone LF is handled, and quotes are
    /// doubled for UnQuoteString. Example: Say "hi" followed by a line break and now becomes Say
    /// ""hi""\nnow; since \n is read back as CRLF, a lone LF returns as CRLF.
    /// </summary>
    private string EncodeText(string sText)
    {
      sText = sText.Replace(@"\", @"\\");
      sText = sText.Replace("\r\n", @"\n");
      sText = sText.Replace("\n", @"\n");
      sText = sText.Replace("\t", @"\t");
      sText = sText.Replace(@"""", @"""""");
      return sText;
    }

    /// <summary>
    /// Header data of one lng file from GetAvailableLangs: language id, display name and file name
    /// with extension but without directory, which InitEx joins to Globals.AppPath.
    /// </summary>
    public class TLang
    {
      public string sLangID;
      public string sLangName;
      public string sNameExt;
      public TLang(string sLangID_, string sLangName_, string sNameExt_)
      {
        sLangID = sLangID_;
        sLangName = sLangName_;
        sNameExt = sNameExt_;
      }
    }
    /// <summary>
    /// The numeric values 1 to 3 of this enum are what a dumpforms entry in the lng file must
    /// contain.
    /// </summary>
    public enum EDumpForm
    {
      dumpNull, // don't dump
      dumpAll, // dump all prop
      dumpTexts, // dump all texts only
      dumpNotEmptyTexts // dump all non-empty texts only
    }

    /// <summary>
    /// Applies the section named like the form's Name, lowercased: .text sets the caption,
    /// .clientsize resizes it, each control is handled recursively by LocalizeFormControl, and the
    /// form is then dumped if dumping is on. A form without a section throws on lookup, which is
    /// logged, so such a form is neither localized nor dumped.
    /// </summary>
    public void LocalizeForm(Form oFrm)
    {
      string sFormName = "";
      string sKeyNameCurrent = "";
      // If the base file was written since it was loaded, it is reloaded with the same main
      // section first; MinValue means the time could not be read and causes no reload.
      DateTime dtTemp = GetLMT(m_filename);
      if (dtTemp != m_dtLMT && dtTemp != DateTime.MinValue)
      {
        Globals.Log.Warning("CLang.LocalizeForm",
            sprintf1("last modification time of file '%s' was changed, reloading file...", m_filename));
        Init(m_filename, m_MainSection);
      }
      try
      {
        sFormName = oFrm.Name;
        Dictionary<string, string> map = m_mapmapForms[sFormName.ToLower()];

        // Form-level keys start with a dot, which keeps them apart from keys that begin with a
        // control name.
        sKeyNameCurrent = ".text";
        string sValue;
        if (map.TryGetValue(sKeyNameCurrent, out sValue))
        {
          sValue = sprintf2(sValue);
          if (DebugTexts)
            sValue = "!" + sValue + "!";
          oFrm.Text = sValue;
        }

        sKeyNameCurrent = ".clientsize";
        if (map.TryGetValue(sKeyNameCurrent, out sValue))
        {
          // The value is comma-separated Prop=Number pairs applied in order, names
          // case-insensitive, e.g. "Width=400, dheight=-20" turns a 300x200 client area into
          // 400x180.
          string[] arSize = sValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
          bool bErr = (arSize.GetLength(0) == 0);
          for (int i = 0; i <= arSize.GetUpperBound(0); i++)
          {
            string[] arPV = arSize[i].Split(new char[] { '=' });
            if (arPV.GetLength(0) != 2)
            {
              bErr = true;
              break;
            }
            string sProp = arPV[0].Trim().ToLower();
            string sVal = arPV[1].Trim();
            int nVal = 0;
            if (int.TryParse(sVal, out nVal) == false)
            {
              bErr = true;
              break;
            }
            switch (sProp)
            {
              case "width":
                oFrm.ClientSize = new Size(nVal, oFrm.ClientSize.Height);
                break;
              case "height":
                oFrm.ClientSize = new Size(oFrm.ClientSize.Width, nVal);
                break;
              case "dwidth":
                oFrm.ClientSize = new Size(oFrm.ClientSize.Width + nVal, oFrm.ClientSize.Height);
                break;
              case "dheight":
                oFrm.ClientSize = new Size(oFrm.ClientSize.Width, oFrm.ClientSize.Height + nVal);
                break;
              default:
                bErr = true;
                break;
            }
            if (bErr)
              break;
          }
          // The first bad pair stops processing and logs once; pairs before it have already been
          // applied.
          if (bErr)
          {
            Globals.Log.Error("CLang.LocalizeForm",
              "Invalid value in [" + sFormName + "] -> " + sKeyNameCurrent);
          }
        }

        // sKeyNameCurrent goes by ref so that, if a control throws, the catch can log the last key
        // tried.
        foreach (Control ctl in oFrm.Controls)
        {
          sKeyNameCurrent = "";
          LocalizeFormControl(ctl, map, sFormName, ref sKeyNameCurrent);
        }
        if (m_eDumpForms != EDumpForm.dumpNull)
          DumpForm(oFrm, m_eDumpForms);
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.LocalizeForm", e, "[" + sFormName + "] -> " + sKeyNameCurrent);
      }
    }

    /// <summary>
    /// Applies entries for one control, then recurses into its children with the control's path as
    /// prefix. Keys are the parent path plus the lowercased Name, e.g. a button ok inside panel1 is
    /// looked up as panel1.ok, panel1.ok.text, panel1.ok.left and so on. sKey is both the incoming
    /// prefix and, on return, the last key tried, so it is reset to this control's path before each
    /// child.
    /// </summary>
    public void LocalizeFormControl(
        Control ctl
      , Dictionary<string, string> map
      , string sSectionName
      , ref string sKey
      )
    {
      string sKeyName = (sKey.Length == 0 ? "" : sKey + ".") + ctl.Name.ToLower();
      string sVal;
      int nVal;
      bool bVal;
      CLangControl lctl = ctl as CLangControl;
      if (lctl != null)
      {
        // A CLangControl supplies its own text keys; each key k is looked up as path.k and values
        // found are written back into its dictionary. Keys are copied out first so the dictionary
        // is not changed while its key collection is enumerated. Such controls get no geometry
        // handling, and their children are not visited.
        Dictionary<string, string> mapC = lctl.GetDictionary();
        if (mapC.Count > 0)
        {
          // получим ключи диктио
          string[] arKeys = new string[mapC.Count];
          int nIndex = 0;
          foreach (string key in mapC.Keys)
          {
            arKeys[nIndex] = key; nIndex++;
          }
          // для каждого ключа из диктио контрола поищем соответсвующий текст в файле
          foreach (string key in arKeys)
          {
            sKey = sKeyName + "." + key.ToLower();
            if (map.TryGetValue(sKey, out sVal))
            {
              sVal = sprintf2(sVal);
              if (DebugTexts)
                sVal = "!" + sVal + "!";
              mapC[key] = sVal;
            }
          }
        }
        return;
      }
      else
      {
        sKey = sKeyName;
        // The bare path wins over path.text when both exist.
        if (map.TryGetValue(sKey, out sVal))
        { // текст контролу
          sVal = sprintf2(sVal);
          if (DebugTexts)
            sVal = "!" + sVal + "!";
          ctl.Text = sVal;
        }
        else
        { // возможно текст может быть задан через "xxxx.text"
          sKey = sKeyName + ".text";
          if (map.TryGetValue(sKey, out sVal))
          { // текст контролу2
            sVal = sprintf2(sVal);
            if (DebugTexts)
              sVal = "!" + sVal + "!";
            ctl.Text = sVal;
          }
        }
        // Geometry keys are applied in a fixed order, absolute before relative for each property,
        // e.g. left = "10" with dleft = "5" gives Left 15. Invalid numbers are logged and skipped.
        sKey = sKeyName + ".left";
        if (map.TryGetValue(sKey, out sVal))
        { // координата контрола абсолютная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Left = nVal;
        }
        sKey = sKeyName + ".dleft";
        if (map.TryGetValue(sKey, out sVal))
        { // коорд. контрола относительная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Left += nVal;
        }
        sKey = sKeyName + ".top";
        if (map.TryGetValue(sKey, out sVal))
        { // координата контрола абсолютная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Top = nVal;
        }
        sKey = sKeyName + ".dtop";
        if (map.TryGetValue(sKey, out sVal))
        { // коорд. контрола относительная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Top += nVal;
        }
        sKey = sKeyName + ".width";
        if (map.TryGetValue(sKey, out sVal))
        { // ширина контрола абсолютная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Width = nVal;
        }
        sKey = sKeyName + ".dwidth";
        if (map.TryGetValue(sKey, out sVal))
        { // ширина контрола относительная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Width += nVal;
        }
        sKey = sKeyName + ".height";
        if (map.TryGetValue(sKey, out sVal))
        { // высота контрола абсолютная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Height = nVal;
        }
        sKey = sKeyName + ".dheight";
        if (map.TryGetValue(sKey, out sVal))
        { // высота контрола относительная
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Height += nVal;
        }
        // bounds is processed after the single keys, so its values override them; it takes
        // Prop=Number pairs like .clientsize, e.g. "Left=8,Top=40,Width=120,Height=23", and stops
        // with one log entry at the first bad pair.
        sKey = sKeyName + ".bounds";
        if (map.TryGetValue(sKey, out sVal))
        {
          string[] arArg = sVal.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
          bool bErr = (arArg.GetLength(0) == 0);
          for (int i = 0; i <= arArg.GetUpperBound(0); i++)
          {
            string[] arPV = arArg[i].Split(new char[] { '=' });
            if (arPV.GetLength(0) != 2)
            {
              bErr = true;
              break;
            }
            string sProp = arPV[0].Trim().ToLower();
            string sPropVal = arPV[1].Trim();
            int nPropVal = 0;
            if (int.TryParse(sPropVal, out nPropVal) == false)
            {
              bErr = true;
              break;
            }
            switch (sProp)
            {
              case "left":
                ctl.Left = nPropVal;
                break;
              case "dleft":
                ctl.Left += nPropVal;
                break;
              case "top":
                ctl.Top = nPropVal;
                break;
              case "dtop":
                ctl.Top += nPropVal;
                break;
              case "width":
                ctl.Width = nPropVal;
                break;
              case "dwidth":
                ctl.Width += nPropVal;
                break;
              case "height":
                ctl.Height = nPropVal;
                break;
              case "dheight":
                ctl.Height += nPropVal;
                break;
              default:
                bErr = true;
                break;
            }
            if (bErr)
              break;
          }
          if (bErr)
          {
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          }
        }
        sKey = sKeyName + ".autosize";
        if (map.TryGetValue(sKey, out sVal))
        { // автосайз контрола задан
          // autosize is an integer, any non-zero value meaning true, whereas visible below needs
          // "true" or "false".
          if (!int.TryParse(sVal, out nVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.AutoSize = ((nVal == 0) ? false : true);
        }
        sKey = sKeyName + ".visible";
        if (map.TryGetValue(sKey, out sVal))
        { // visible контрола задан
          // bool.TryParse accepts true or false in any letter case and rejects 1 and 0.
          if (!bool.TryParse(sVal, out bVal))
            Globals.Log.Error("CLang.LocalizeFormControl", "Invalid value in [" + sSectionName + "] -> " + sKey);
          else
            ctl.Visible = bVal;
        }
      }

      // дочерние
      foreach (Control ctl1 in ctl.Controls)
      {
        sKey = sKeyName;
        LocalizeFormControl(ctl1, map, sSectionName, ref sKey);
      } // foreach (Control ctl1 in ctl.Controls)
    } // LocalizeFormControl

    //---------------------------------------
    // формат файла:
    //  комментарий начинается с ; или ' и идет до конца строки
    //  двойные кавычки в начале строки и перед комментарием или концом строки  - задают начало и конец строки
    //  если внутри строки встречается двойная кавычка, то она удваивается - "строка ""первая"", строка ""вторая""";
    //
    // эта функция находит комментарий в строке и возвращает часть строки до него
    // учитывает особенности формата
    private static string RemoveComment(string sString)
    {
      // Returns the part before the first comment character (';' or apostrophe) outside double
      // quotes; bQuote flips at each quote met before the current comment candidate. Trace for
      // "12;" ;"x": the quote at 0 opens, the ';' at 3 is inside and skipped, the quote at 4
      // closes, so the cut is at the ';' at 6. Apostrophes inside quotes, as in "don't", are kept,
      // and doubled quotes flip twice, leaving the state unchanged.
      char[] arComments = STR_COMMENTS.ToCharArray();
      int nCommentPos, nQuotePos;
      bool bQuote = false;
      nCommentPos = sString.IndexOfAny(arComments, 0);
      nQuotePos = sString.IndexOf('"');
      // "12;" ;"какой-то" ;""
      while (true)
      { // пробежим по массиву и найдем позицию комментария
        if (nQuotePos == -1) // кавычек больше в строке нет!
          return ((nCommentPos == -1) ? sString : sString.Substring(0, nCommentPos));

        while (true)
        {
          if (nCommentPos == -1) // комментариев больше в строке нет!
            return sString;
          if (nQuotePos < nCommentPos)
          { // нашли кавычку до комментария - меняем bQuote
            bQuote = !bQuote;
            break;
          }
          else
          { // нашли комментарий
            if (bQuote == false)
              return sString.Substring(0, nCommentPos);
            // иначе ищем дальше после комментария
            nCommentPos = sString.IndexOfAny(arComments, nCommentPos + 1); // parameter - comment start index
          }
        }
        nQuotePos = sString.IndexOf('"', nQuotePos + 1);
      }
    }

    //---------------------------------------
    // удаляет кавычки по краям строки и заменяет удвоенные кавычки одинарными
    private static bool UnQuoteString(ref string s, out string sErr)
    {
      // Requires the value to start and end with a quote, strips them, then checks that every
      // inner quote is directly followed by another, stepping over each pair. Example: "
      // ""string"" " becomes "string" with its surrounding spaces. Two quotes alone give an empty
      // string; an unpaired inner quote fails with sErr set.
      sErr = "";
      if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"')
      {
        sErr = "The string should be in quotes";
        return false;
      }
      s = s.Substring(1, s.Length - 2); // удалили кавычки по краям

      // проверим - одиночных кавычек внутри быть не должно
      int nPos = s.IndexOf('"', 0);
      if (nPos != -1)
      {
        do
        {
          if (nPos + 1 >= s.Length || s[nPos + 1] != '"')
          {
            sErr = "quoted string has unary quotes";
            return false;
          }
          nPos = s.IndexOf('"', nPos + 2);
        } while (nPos != -1);
        s = s.Replace(@"""""", @"""");
      }
      return true;
    }

    /// <summary>
    /// Expands backslash escapes in the format first, then replaces %s, %d and %% (in either case)
    /// by consuming args in order. %s needs a string and %d a boxed int; a wrong type or too few
    /// args throws, and the catch returns the format as passed in, before escape expansion. A
    /// trailing lone % is copied, and an unknown specifier is logged and neither of its characters
    /// is copied. Args are inserted after escape expansion, so backslashes in them stay as they
    /// are.
    /// </summary>
    private static string sprintf1(string strFormat, params object[] args)
    {
      // ВНИМАНИЕ! в строке нельзя писать \\, иначе эта функция его тоже подменит!
      string ret = strFormat;
      int nIndex = args.GetLowerBound(0);
      strFormat = sprintf2(strFormat);
      try
      {
        string sRet = "";
        int nCurSearchIndex = 0;
        int nPos;
        do
        {
          nPos = strFormat.IndexOf('%', nCurSearchIndex);
          if (nPos == -1 || nPos == strFormat.Length - 1)
          {
            sRet += strFormat.Substring(nCurSearchIndex);
          }
          else
          {
            sRet += strFormat.Substring(nCurSearchIndex, nPos - nCurSearchIndex);
            char ch = strFormat[nPos + 1];
            switch (char.ToLower(ch))
            {
              case '%':
                sRet += @"%";
                break;
              case 's':
                sRet += (string)args[nIndex];
                nIndex++;
                break;
              case 'd':
                sRet += ((int)args[nIndex]).ToString();
                nIndex++;
                break;
              default:
                Globals.Log.Error("CLang.sprintf1", 0, "Invalid format specificator(" + ch + ")", ret);
                break;
            } // switch
          } // else
          // Skips past the % and its specifier; when no % was found the loop ends on the condition
          // below.
          nCurSearchIndex = nPos + 2;
        }
        while (nPos != -1 && nCurSearchIndex < strFormat.Length);
        ret = sRet;
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.sprintf1", e, strFormat + "\r\n" + nIndex.ToString());
      }
      return ret;
    }

    /// <summary>
    /// Expands \\, \n (to CRLF), \t and \" in one left-to-right pass, letters in either case. The
    /// search resumes after the inserted text, so a decoded backslash is not read again: the three
    /// characters \\n become the two characters \n, not a line break. Unknown escapes are logged
    /// and kept, and a backslash at the very end is left as is.
    /// </summary>
    private static string sprintf2(string strFormat)
    {
      string ret = strFormat;
      try
      {
        int nPos = ret.IndexOf('\\');
        while (nPos != -1 && nPos + 1 < ret.Length)
        {
          char ch = ret[nPos + 1];
          string sNew;
          switch (char.ToLower(ch))
          {
            case '\\':
              sNew = @"\";
              break;
            case 'n':
              sNew = "\r\n";
              break;
            case 't':
              sNew = "\t";
              break;
            case '"':
              sNew = "\"";
              break;
            default:
              Globals.Log.Error("CLang.sprintf2", 0, "Invalid format specificator '\\" + ch + "'", strFormat);
              sNew = @"\" + ch;
              break;
          } // switch
          // Replaces the two-character escape with its expansion; the next search starts just past
          // the expansion.
          ret = ret.Substring(0, nPos) + sNew + ret.Substring(nPos + 2);
          nPos = ret.IndexOf('\\', nPos + sNew.Length);
        } // while
      }
      catch (Exception e)
      {
        Globals.Log.Error("CLang.sprintf2", e, strFormat);
      }
      return ret;
    }
    /// <summary>
    /// Returns the file's last write time, or DateTime.MinValue if FileInfo throws, which
    /// LocalizeForm treats as unknown and does not reload on.
    /// </summary>
    private static DateTime GetLMT(string sFilename)
    {
      try
      {
        FileInfo info = new FileInfo(sFilename);
          return info.LastWriteTime;
      }
      catch
      {
        return DateTime.MinValue;
      }
    }
    //---------------------------------------
  }
}
