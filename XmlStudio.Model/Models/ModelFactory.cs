namespace XmlStudio.Models {
	using XmlStudio.Interfaces;

	/// <summary>
	/// Factory used by custom components and other code to create the Xml/Xsd Model
	/// Most Xml streaming components should use xsd/xml model
	/// ModelFactory is the main part of XmlStudio.Model dll
	/// </summary>
	/// <sample>
	/// How-To create instances of the Xml/Xsd models
	/// <code>
	/// IXmlModel xmlModel = ModelFactory.CreateXmlModel(@"d:\default.xml");
	/// IXsdModel xsdModel = ModelFactory.CreateXsdModel(@"d:\default.xml");
	/// </code>
	/// </sample>
	public static class ModelFactory {
		/// <summary>
		/// Creates new instance of Xml Model as <see cref="IXmlModel"/>
		/// </summary>
		/// <returns>An instance of the Xml model.</returns>
		public static IXmlModel CreateXmlModel() {
			// The parameterless factories return models that have not been opened.
			return new XmlModel();
		}

		/// <summary>
		/// Creates new instance of Xsd Model as <see cref="IXsdModel"/>
		/// </summary>
		/// <returns>An instance of the Xsd model.</returns>
		public static IXsdModel CreateXsdModel() {
			return new XsdModel();
		}

		/// <summary>
		/// Creates an instance of Xml Model as <see cref="IXmlModel"/> for specific file
		/// </summary>
		/// <returns>An instance of the Xml model loaded from the specified <param name="path">path</param>.</returns>
		public static IXmlModel CreateXmlModel(string path) {
			// Open runs before the model is returned. If Open throws, the exception propagates and
			// the caller gets no model.
			XmlModel model = new XmlModel();
			model.Open(path);
			return model;
		}

		/// <summary>
		/// Creates an instance of Xsd Model as <see cref="IXsdModel"/> for specific file
		/// </summary>
		/// <returns>An instance of the Xsd model loaded from the specified <param name="path">path</param>.</returns>
		public static IXsdModel CreateXsdModel(string path) {
			XsdModel model = new XsdModel();
			model.Open(path);
			return model;
		}
	}
}
