using System.Collections.ObjectModel;

namespace XmlStudio.ViewModel.Node {
    /// <summary>
    /// The attributes of an element vertex, as the views edit them.
    /// </summary>
    public class XmlAttributeCollectionViewModel : ObservableCollection<XmlAttributeViewModel> {
    }
}
