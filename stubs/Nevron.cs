// Stand-in for the Nevron.UI.WinForm.Controls library, which is not to be had: the tree node
// and command types the plug-in uses, as plain classes.
namespace Nevron.UI.WinForm.Controls;

/// <summary>A command of a tree node's context menu.</summary>
public class NCommand {
}

/// <summary>A node of the host's project tree.</summary>
public class NTreeNode : IDisposable {
	public string Text { get; set; } = string.Empty;

	public List<NTreeNode> Nodes { get; } = new();

	public bool IsExpanded { get; private set; }

	public void Expand() {
		IsExpanded = true;
	}

	public void Dispose() {
	}
}
