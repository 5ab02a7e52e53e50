/*
 * Exposes the program's settings as one shared object that views can bind to. Each property except
 * LayoutAlgorithms and Languages reads and writes straight through to an ApplicationSettings
 * object, which is loaded once when the instance is built. Each setter then raises PropertyChanged
 * with its own property name so bound controls refresh. The Instance getter builds the object on
 * first use. Changes stay in memory until Save passes them to ApplicationSettings for storing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace XmlStudio.Settings
{
    public class XmlStudioSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Instance. It stays null until Instance is first read.
        /// </summary>
        private static XmlStudioSettings instance = null;

        public static XmlStudioSettings Instance
        {
            get
            {
                // The check runs on every read of Instance. If the loaded settings came back null,
                // a fresh instance is built, and its constructor calls ApplicationSettings.Load
                // again. A failed load is therefore retried on each access rather than being kept.
                if (instance == null || 
                    (instance != null && instance.applicationSettings == null))
                {
                    instance = new XmlStudioSettings();
                }
                return instance;
            }
        }

        /// <summary>
        /// Starts empty, and nothing in this class adds to it. Entries come only from callers that
        /// add through the collection that Languages returns.
        /// </summary>
        List<LanguageSetting> languages = new List<LanguageSetting>();
        /// <summary>
        /// Assigned once in the constructor and never replaced. Every delegating property and Save
        /// work on this same object, so a value set through one property is visible to the next
        /// read and to Save.
        /// </summary>
        readonly ApplicationSettings applicationSettings;
        /// <summary>
        /// Private, so the only way to get an instance is through Instance.
        /// </summary>
        private XmlStudioSettings()
        {
            this.applicationSettings = ApplicationSettings.Load();

        }

        public IEnumerable<LayoutAlgorithm> LayoutAlgorithms
        {
            // Enum.GetValues returns every declared LayoutAlgorithm value in a new array on each
            // call. The cast lets it be handed out directly as a list, for example to fill a
            // selector.
            get { return (LayoutAlgorithm[])System.Enum.GetValues(typeof(LayoutAlgorithm)); }
        }

        /// <summary>
        /// The same pattern repeats for every setting below. The setter stores the value first,
        /// then raises PropertyChanged. There is no equality check, so assigning the current value
        /// again still notifies listeners.
        /// </summary>
        public LayoutAlgorithm DefaultLayoutAlgorithmType
        {
            get { return this.applicationSettings.DefaultLayoutAlgorithmType; }
            set
            {
                this.applicationSettings.DefaultLayoutAlgorithmType = value;
                OnPropertyChanged("DefaultLayoutAlgorithmType");
            }
        }
        
        #region Vertex

        #region Normal (Default)
        /// <summary>
        /// The brush is stored and returned as the same reference. Whether it can be changed after
        /// it is set depends on the Brush passed in.
        /// </summary>
        public Brush VertexDefaultFillBrush
        {
            get { return this.applicationSettings.VertexDefaultFillBrush; }
            set
            {
                this.applicationSettings.VertexDefaultFillBrush = value;
                OnPropertyChanged("VertexDefaultFillBrush");
            }
        }

        public Brush VertexDefaultStrokeBrush
        {
            get { return this.applicationSettings.VertexDefaultStrokeBrush; }
            set
            {
                this.applicationSettings.VertexDefaultStrokeBrush = value;
                OnPropertyChanged("VertexDefaultStrokeBrush");
            }
        }
        #endregion Normal (Default)

        #region Highlighted
        public Brush HighlightedVertexBackgroundBrush
        {
            get { return this.applicationSettings.HighlightedVertexBackgroundBrush; }
            set
            {
                this.applicationSettings.HighlightedVertexBackgroundBrush = value;
                OnPropertyChanged("HighlightedVertexBackgroundBrush");
            }
        }

        public Brush HighlightedVertexBorderBrush
        {
            get { return this.applicationSettings.HighlightedVertexBorderBrush; }
            set
            {
                this.applicationSettings.HighlightedVertexBorderBrush = value;
                OnPropertyChanged("HighlightedVertexBorderBrush");
            }
        }

        public Brush HighlightedVertexForegroundBrush
        {
            get { return this.applicationSettings.HighlightedVertexForegroundBrush; }
            set
            {
                this.applicationSettings.HighlightedVertexForegroundBrush = value;
                OnPropertyChanged("HighlightedVertexForegroundBrush");
            }
        }
        #endregion Highlighted

        #region Selected
        public Brush SelectedVertexBackgroundBrush
        {
            get { return this.applicationSettings.SelectedVertexBackgroundBrush; }
            set
            {
                this.applicationSettings.SelectedVertexBackgroundBrush = value;
                OnPropertyChanged("SelectedVertexBackgroundBrush");
            }
        }
        #endregion Selected

        #region SemiHighlightedSourceVertex
        public Brush SemiHighlightedSourceVertexBorderBrush
        {
            get { return this.applicationSettings.SemiHighlightedSourceVertexBorderBrush; }
            set
            {
                this.applicationSettings.SemiHighlightedSourceVertexBorderBrush = value;
                OnPropertyChanged("SemiHighlightedSourceVertexBorderBrush");
            }
        }

        public Brush SemiHighlightedSourceVertexBackgroundBrush
        {
            get { return this.applicationSettings.SemiHighlightedSourceVertexBackgroundBrush; }
            set
            {
                this.applicationSettings.SemiHighlightedSourceVertexBackgroundBrush = value;
                OnPropertyChanged("SemiHighlightedSourceVertexBackgroundBrush");
            }
        }
        #endregion SemiHighlightedSourceVertex

        #region SemiHighlightedTargetVertex
        public Brush SemiHighlightedTargetVertexBorderBrush
        {
            get { return this.applicationSettings.SemiHighlightedTargetVertexBorderBrush; }
            set
            {
                this.applicationSettings.SemiHighlightedTargetVertexBorderBrush = value;
                OnPropertyChanged("SemiHighlightedTargetVertexBorderBrush");
            }
        }

        public Brush SemiHighlightedTargetVertexBackgroundBrush
        {
            get { return this.applicationSettings.SemiHighlightedTargetVertexBackgroundBrush; }
            set
            {
                this.applicationSettings.SemiHighlightedTargetVertexBackgroundBrush = value;
                OnPropertyChanged("SemiHighlightedTargetVertexBackgroundBrush");
            }
        }
        #endregion SemiHighlightedTargetVertex
        #endregion Vertex

        #region Edge
        #region Highlighted
        public Brush HighlightedEdgeBrush
        {
            get { return this.applicationSettings.HighlightedEdgeBrush; }
            set
            {
                this.applicationSettings.HighlightedEdgeBrush = value;
                OnPropertyChanged("HighlightedEdgeBrush");
            }
        }
        #endregion Highlighted

        #region SemiHighlighted
        public Brush SemiHighlightedInEdgeBrush
        {
            get { return this.applicationSettings.SemiHighlightedInEdgeBrush; }
            set
            {
                this.applicationSettings.SemiHighlightedInEdgeBrush = value;
                OnPropertyChanged("SemiHighlightedInEdgeBrush");
            }
        }

        public Brush SemiHighlightedOutEdgeBrush
        {
            get { return this.applicationSettings.SemiHighlightedOutEdgeBrush; }
            set
            {
                this.applicationSettings.SemiHighlightedOutEdgeBrush = value;
                OnPropertyChanged("SemiHighlightedOutEdgeBrush");
            }
        }
        #endregion SemiHighlighted
        #endregion Edge

        /// <summary>
        /// Returns the live list rather than a copy, so an item added by one caller is seen by
        /// every later reader. The list is not part of applicationSettings, so Save does not store
        /// it.
        /// </summary>
        public ICollection<LanguageSetting> Languages
        {
            get
            {
                return languages;
            }
        }
        /// <summary>
        /// Kept in applicationSettings, so unlike Languages it is included when Save runs. The
        /// setter does not check that the value is one of the entries in Languages.
        /// </summary>
        public LanguageSetting Language
        {
            get
            {
                return applicationSettings.Language;
            }
            set
            {
                applicationSettings.Language = value;
                OnPropertyChanged("Language");
            }
        }

        /// <summary>
        /// No range check is made, so zero, negative or very large counts are stored exactly as
        /// given.
        /// </summary>
        public int NodeCountToExpand
        {
            get { return this.applicationSettings.NodeCountToExpand; }
            set
            {
                this.applicationSettings.NodeCountToExpand = value;
                OnPropertyChanged("NodeCountToExpand");
            }
        }

        /// <summary>
        /// Nothing is saved automatically. A property change made after the last call to Save stays
        /// in memory only.
        /// </summary>
        public void Save()
        {
            this.applicationSettings.Save();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// The handler is copied to a local before the null test. If the last subscriber detaches
        /// between the test and the call, the call still uses the copied, non-null delegate.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
