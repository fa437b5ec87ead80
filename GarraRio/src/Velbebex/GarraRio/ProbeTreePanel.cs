using System.Windows.Forms;

namespace Velbebex.GarraRio
{
	partial class ProbeTreePanel
	{
		/// <summary>
		/// Gets the probe of the selected TreeNode, or null when a category or nothing is selected
		/// </summary>
		public ProbeSetting a()
		{
			return _tree.SelectedNode == null ? null : _nodeLookup[ _tree.SelectedNode ] as ProbeSetting;
		}

		/// <summary>
		/// Adds a probe under the node of its category and selects it
		/// </summary>
		public void b( ProbeSetting probe )
		{
			TreeNode category = probe.Category == ProbeSetting.ProbeCategories.Automotive ? _secondCategoryNode
				: probe.Category == ProbeSetting.ProbeCategories.Sam ? _thirdCategoryNode : _firstCategoryNode;
			TreeNode node = new TreeNode( probe.GetLocalizedName(), 1, 1 );
			category.Nodes.Add( node );
			category.Expand();
			_probeLookup[ probe.Guid ] = node;
			_nodeLookup[ node ] = probe;
			_tree.SelectedNode = node;
		}

		/// <summary>
		/// Removes a probe's TreeNode
		/// </summary>
		public void Remove( ProbeSetting probe )
		{
			TreeNode node = _probeLookup[ probe.Guid ] as TreeNode;
			if ( node != null )
			{
				node.Remove();
				_probeLookup.Remove( probe.Guid );
				_nodeLookup.Remove( node );
			}
		}
	}
}
