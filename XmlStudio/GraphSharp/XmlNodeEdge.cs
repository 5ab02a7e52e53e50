/*
 * A QuickGraph edge linking two XML node view models and carrying a string Id, which appears in
 * both its debugger display and its ToString text.
 */
using System.Diagnostics;
using QuickGraph;
using System.Diagnostics.Contracts;

namespace XmlStudio.GraphSharp
{
	[DebuggerDisplay("Id = {Id}: {Source.Node.Name} -> {Target.Node.Name}")]
	public class XmlNodeEdge : Edge<ViewModel.Node.XmlNodeViewModel>
	{
		private string id;

		public string Id
		{
			get { return id; }
			// Only the constructor assigns Id, so it keeps the value passed at creation.
			private set { id = value; }
		}

		public XmlNodeEdge(string id, ViewModel.Node.XmlNodeViewModel source, ViewModel.Node.XmlNodeViewModel target)
			: base(source, target)
		{
			this.Id = id;
		}

		public override string ToString()
		{
			Contract.Ensures(Contract.Result<string>() != null);
			return string.Format("Id = {0}, {1} -> {2}", Id, base.Source, base.Target);
		}

	}
}
