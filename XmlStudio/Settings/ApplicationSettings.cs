/*
 * Holds the graph view's colour, layout, language and expand-count settings and saves them as XML
 * in isolated storage for the current user and assembly. Each brush field starts from a same-named
 * resource of the running WPF application, or from a built-in brush built in a static field when
 * no such resource is found. Load reads the stored file, or returns a fresh default instance when
 * the file is empty or reading fails. Save replaces the file with the current object. Only the
 * public get/set properties are read and written by XmlSerializer, so they are the stored shape.
 */
namespace XmlStudio.Settings
{
  using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
  using Microsoft.Practices.EnterpriseLibrary.Logging;
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.IO.IsolatedStorage;
  using System.Windows;
  using System.Windows.Media;
  using System.Xml.Serialization;

  /// <summary>
  /// The XmlInclude attributes let XmlSerializer accept SolidColorBrush and MatrixTransform objects
  /// behind the Brush-typed properties and their transforms; other derived types are not known to
  /// the serializer.
  /// </summary>
  [XmlInclude(typeof(MatrixTransform)), Serializable, XmlInclude(typeof(SolidColorBrush))]
  public class ApplicationSettings
  {
    private LayoutAlgorithm defaultAlgorithmType = LayoutAlgorithm.Tree;
    /// <summary>
    /// Instance initializers run after the static fields below, so each new instance takes the
    /// resource brush if one was found, else the fallback. Instances built this way hold the same
    /// brush objects, and setting a property only swaps the reference.
    /// </summary>
    private Brush vertexDefaultFillBrush = vertexDefaultFillBrushResource ?? vertexDefaultFillBrushDefault;
    private Brush vertexDefaultStrokeBrush = vertexDefaultStrokeBrushResource ?? vertexDefaultStrokeBrushDefault;
    private Brush highlightedVertexBackgroundBrush = highlightedVertexBackgroundBrushResource ?? highlightedVertexBackgroundBrushDefault;
    private Brush highlightedVertexBorderBrush = highlightedVertexBorderBrushResource ?? highlightedVertexBorderBrushDefault;
    private Brush highlightedVertexForegroundBrush = highlightedVertexForegroundBrushResource ?? highlightedVertexForegroundBrushDefault;
    private Brush selectedVertexBackgroundBrush = selectedVertexBackgroundBrushResource ?? selectedVertexBackgroundBrushDefault;
    private Brush semiHighlightedSourceVertexBorderBrush = semiHighlightedSourceVertexBorderBrushResource ?? semiHighlightedSourceVertexBorderBrushDefault;
    private Brush semiHighlightedSourceVertexBackgroundBrush = semiHighlightedSourceVertexBackgroundBrushResource ?? semiHighlightedSourceVertexBackgroundBrushDefault;
    private Brush semiHighlightedTargetVertexBorderBrush = semiHighlightedTargetVertexBorderBrushResource ?? semiHighlightedTargetVertexBorderBrushDefault;
    private Brush semiHighlightedTargetVertexBackgroundBrush = semiHighlightedTargetVertexBackgroundBrushResource ?? semiHighlightedTargetVertexBackgroundBrushDefault;
    private Brush highlightedEdgeBrush = highlightedEdgeBrushResource ?? highlightedEdgeBrushDefault;
    private Brush semiHighlightedInEdgeBrush = semiHighlightedInEdgeBrushResource ?? semiHighlightedInEdgeBrushDefault;
    private Brush semiHighlightedOutEdgeBrush = semiHighlightedOutEdgeBrushResource ?? semiHighlightedOutEdgeBrushDefault;
        /// <summary>
        /// A constructed LanguageSetting is the default; after Load it is replaced if the stored
        /// XML has a Language element.
        /// </summary>
        private LanguageSetting language = new LanguageSetting()
        {
            Value = "en-US",
            DisplayName = "English (United States)"
        };
    /// <summary>
    /// The setter does no range check, so zero or negative counts are stored as given.
    /// </summary>
    private int nodeCountToExpand = 10;
    /// <summary>
    /// Policy name passed to Enterprise Library exception handling when Save fails; Load logs
    /// instead and uses no policy.
    /// </summary>
    private const string DefaultExceptionPolicy = "UIPolicy";

    /// <summary>
    /// Static initializers run once, when the type is first used. Application.Current is null
    /// outside a running WPF application, TryFindResource yields null for a missing key, and "as
    /// Brush" yields null for a non-brush resource. In all three cases the matching fallback below
    /// is used. Resources added later are never picked up.
    /// </summary>
    private static Brush vertexDefaultFillBrushResource = Application.Current != null ? Application.Current.TryFindResource("VertexDefaultFillBrush") as Brush : null;
    /// <summary>
    /// The ARGB hex string is parsed by ColorConverter into a Color, which is unboxed and wrapped
    /// in a new SolidColorBrush.
    /// </summary>
    private static Brush vertexDefaultFillBrushDefault = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFE3E3E3"));
    private static Brush vertexDefaultStrokeBrushResource = Application.Current != null ? Application.Current.TryFindResource("VertexDefaultStrokeBrush") as Brush : null;
    private static Brush vertexDefaultStrokeBrushDefault = new SolidColorBrush(Colors.Black);
    private static Brush highlightedVertexBackgroundBrushResource = Application.Current != null ? Application.Current.TryFindResource("HighlightedVertexBackgroundBrush") as Brush : null;
    /// <summary>
    /// SystemColors is read once at type initialization, so later system colour changes do not
    /// reach this fallback.
    /// </summary>
    private static Brush highlightedVertexBackgroundBrushDefault = new SolidColorBrush(SystemColors.HighlightColor);
    private static Brush highlightedVertexBorderBrushResource = Application.Current != null ? Application.Current.TryFindResource("HighlightedVertexBorderBrush") as Brush : null;
    private static Brush highlightedVertexBorderBrushDefault = new SolidColorBrush(Colors.Transparent);
    private static Brush highlightedVertexForegroundBrushResource = Application.Current != null ? Application.Current.TryFindResource("HighlightedVertexForegroundBrush") as Brush : null;
    private static Brush highlightedVertexForegroundBrushDefault = new SolidColorBrush(SystemColors.ControlLightLightColor);
    private static Brush selectedVertexBackgroundBrushResource = Application.Current != null ? Application.Current.TryFindResource("SelectedVertexBackgroundBrush") as Brush : null;
    private static Brush selectedVertexBackgroundBrushDefault = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFC7D7FF"));
    private static Brush semiHighlightedSourceVertexBorderBrushResource = Application.Current != null ? Application.Current.TryFindResource("SemiHighlightedSourceVertexBorderBrush") as Brush : null;
    private static Brush semiHighlightedSourceVertexBorderBrushDefault = new SolidColorBrush(Colors.Transparent);
    private static Brush semiHighlightedSourceVertexBackgroundBrushResource = Application.Current != null ? Application.Current.TryFindResource("SemiHighlightedSourceVertexBackgroundBrush") as Brush : null;
    private static Brush semiHighlightedSourceVertexBackgroundBrushDefault = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FF1DBA00"));
    private static Brush semiHighlightedTargetVertexBorderBrushResource = Application.Current != null ? Application.Current.TryFindResource("SemiHighlightedTargetVertexBorderBrush") as Brush : null;
    private static Brush semiHighlightedTargetVertexBorderBrushDefault = new SolidColorBrush(Colors.Transparent);
    private static Brush semiHighlightedTargetVertexBackgroundBrushResource = Application.Current != null ? Application.Current.TryFindResource("SemiHighlightedTargetVertexBackgroundBrush") as Brush : null;
    private static Brush semiHighlightedTargetVertexBackgroundBrushDefault = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFD6A51C"));
    private static Brush highlightedEdgeBrushResource = Application.Current != null ? Application.Current.TryFindResource("HighlightedEdgeBrush") as Brush : null;
    private static Brush highlightedEdgeBrushDefault = new SolidColorBrush(SystemColors.HighlightColor);
    private static Brush semiHighlightedInEdgeBrushResource = Application.Current != null ? Application.Current.TryFindResource("SemiHighlightedInEdgeBrush") as Brush : null;
    private static Brush semiHighlightedInEdgeBrushDefault = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FF1DBA00"));
    private static Brush semiHighlightedOutEdgeBrushResource = Application.Current != null ? Application.Current.TryFindResource("SemiHighlightedOutEdgeBrush") as Brush : null;
    private static Brush semiHighlightedOutEdgeBrushDefault = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFD6A51C"));

    /// <summary>
    /// Plain pass-through property; the serializer calls the setter with the stored value during
    /// Load.
    /// </summary>
    public LayoutAlgorithm DefaultLayoutAlgorithmType
    {
      get
      {
        return this.defaultAlgorithmType;
      }
      set
      {
        this.defaultAlgorithmType = value;
      }
    }

    /// <summary>
    /// The brush properties store whatever they are given, including null, with no validation.
    /// </summary>
    public Brush VertexDefaultFillBrush
    {
      get
      {
        return this.vertexDefaultFillBrush;
      }
      set
      {
        this.vertexDefaultFillBrush = value;
      }
    }

    public Brush VertexDefaultStrokeBrush
    {
      get
      {
        return this.vertexDefaultStrokeBrush;
      }
      set
      {
        // Brush does not overload ==, so this compares references. Assigning the brush already
        // held is skipped, and nothing else happens on a change.
        if (this.vertexDefaultStrokeBrush == value)
          return;
        this.vertexDefaultStrokeBrush = value;
      }
    }

    public Brush HighlightedVertexBackgroundBrush
    {
      get
      {
        return this.highlightedVertexBackgroundBrush;
      }
      set
      {
        this.highlightedVertexBackgroundBrush = value;
      }
    }

    public Brush HighlightedVertexBorderBrush
    {
      get
      {
        return this.highlightedVertexBorderBrush;
      }
      set
      {
        this.highlightedVertexBorderBrush = value;
      }
    }

    public Brush HighlightedVertexForegroundBrush
    {
      get
      {
        return this.highlightedVertexForegroundBrush;
      }
      set
      {
        this.highlightedVertexForegroundBrush = value;
      }
    }

    public Brush SelectedVertexBackgroundBrush
    {
      get
      {
        return this.selectedVertexBackgroundBrush;
      }
      set
      {
        this.selectedVertexBackgroundBrush = value;
      }
    }

    public Brush SemiHighlightedSourceVertexBorderBrush
    {
      get
      {
        return this.semiHighlightedSourceVertexBorderBrush;
      }
      set
      {
        this.semiHighlightedSourceVertexBorderBrush = value;
      }
    }

    public Brush SemiHighlightedSourceVertexBackgroundBrush
    {
      get
      {
        return this.semiHighlightedSourceVertexBackgroundBrush;
      }
      set
      {
        this.semiHighlightedSourceVertexBackgroundBrush = value;
      }
    }

    public Brush SemiHighlightedTargetVertexBorderBrush
    {
      get
      {
        return this.semiHighlightedTargetVertexBorderBrush;
      }
      set
      {
        this.semiHighlightedTargetVertexBorderBrush = value;
      }
    }

    public Brush SemiHighlightedTargetVertexBackgroundBrush
    {
      get
      {
        return this.semiHighlightedTargetVertexBackgroundBrush;
      }
      set
      {
        this.semiHighlightedTargetVertexBackgroundBrush = value;
      }
    }

    public Brush HighlightedEdgeBrush
    {
      get
      {
        return this.highlightedEdgeBrush;
      }
      set
      {
        this.highlightedEdgeBrush = value;
      }
    }

    public Brush SemiHighlightedInEdgeBrush
    {
      get
      {
        return this.semiHighlightedInEdgeBrush;
      }
      set
      {
        this.semiHighlightedInEdgeBrush = value;
      }
    }

    public Brush SemiHighlightedOutEdgeBrush
    {
      get
      {
        return this.semiHighlightedOutEdgeBrush;
      }
      set
      {
        this.semiHighlightedOutEdgeBrush = value;
      }
    }

    /// <summary>
    /// A null assignment is stored as is, and readers of Language must allow for it.
    /// </summary>
    public LanguageSetting Language
    {
      get
      {
        return this.language;
      }
      set
      {
        this.language = value;
      }
    }

    public int NodeCountToExpand
    {
      get
      {
        return this.nodeCountToExpand;
      }
      set
      {
        this.nodeCountToExpand = value;
      }
    }

    /// <summary>
    /// FileMode.Create truncates any existing file before serialization starts. If Serialize throws
    /// midway, the file is left empty or partial. Load then returns defaults: an empty file takes
    /// its Length 0 branch, and partial XML fails to deserialize and is logged.
    /// </summary>
    public void Save()
    {
      IsolatedStorageFileStream storageFileStream = null;
      try
      {
        // The store is keyed by the current user and the calling assembly's identity, so Load must
        // call GetStore with the same scope to find the file.
        IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User, null, null);
        storageFileStream = new IsolatedStorageFileStream("XmlStudio.settings", FileMode.Create, store);
        new XmlSerializer(typeof (ApplicationSettings)).Serialize(storageFileStream, this);
      }
      catch (Exception ex)
      {
        // HandleException returns true when the configured policy asks for a rethrow, and the bare
        // throw keeps the original stack trace. Otherwise the exception is swallowed and the
        // settings are simply not saved.
        if (ExceptionPolicy.HandleException(ex, DefaultExceptionPolicy))
          throw;
      }
      finally
      {
        // Closing in finally releases the isolated storage file even when GetStore, the stream
        // constructor or Serialize throws. It is skipped only if the stream was never created.
        if (storageFileStream != null)
          storageFileStream.Close();
      }
    }

    /// <summary>
    /// Never returns null: each path, success, empty file or any exception, assigns an instance
    /// before the return.
    /// </summary>
    public static ApplicationSettings Load()
    {
      ApplicationSettings applicationSettings = null;
      IsolatedStorageFileStream storageFileStream = null;
      try
      {
        IsolatedStorageFile store = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.User, null, null);
        // OpenOrCreate creates an empty file on first run, so the Length check below, not an
        // exception, handles the missing-settings case.
        storageFileStream = new IsolatedStorageFileStream("XmlStudio.settings", FileMode.OpenOrCreate, store);
        // XmlSerializer builds the object through the parameterless constructor, so field defaults
        // are set first and elements present in the XML overwrite them. A property missing from an
        // older file keeps its default.
        if (storageFileStream.Length > 0L)
          applicationSettings = (ApplicationSettings) new XmlSerializer(typeof (ApplicationSettings)).Deserialize(storageFileStream);
        else
          applicationSettings = new ApplicationSettings();
      }
      catch (Exception ex)
      {
        // Failures are written to the "Exceptions" log category with priority 100, event id 0 and
        // Error severity. No exception leaves Load, unlike Save, which may rethrow under its
        // policy.
        Logger.Writer.Write(ex.ToString(), "Exceptions", 100, 0, TraceEventType.Error);
        // A corrupt or unreadable file gives the same defaults as a first run. The bad file stays
        // in place until the next Save recreates it.
        applicationSettings = new ApplicationSettings();
      }
      finally
      {
        if (storageFileStream != null)
          storageFileStream.Close();
      }
      return applicationSettings;
    }
  }
}
