/*
 * Models a DiSEqC positioner as a satellite source node with one child port. In tree mode it adds
 * its own menu node, and the child's nodes go beneath it through the base class. When provider
 * parameters are built, the parent chain fills them first, then the positioner takes a DiSEqC
 * device slot.
 */
namespace Providers.Satellite.Objects
{
	public class Positioner : TVSourceSatelliteItem
	{
		private TvSourceItem m_Port;

		public Positioner(TvSourceItem Parent)
			: base(Parent)
		{
		}

		public override int GetPortCount()
		{
			return 1;
		}

		public override void SetPort(int idx, TvSourceItem child)
		{
			// The index is ignored, so every call replaces the single stored child.
			m_Port = child;
		}

		public override TvSourceItem GetPort(int idx)
		{
			return m_Port;
		}

		public override TvSourceItem.EObjID GetID()
		{
			return TvSourceItem.EObjID.Positioner;
		}

		internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
		{
			if (mode == MenuTree.EMode.Tree)
			{
				MenuTree.Item node = new MenuTree.Item();
				node.ImageIndex = MenuTree.EImages.Positioner;
				node.Text = PEMain.st.GetString(ProvidersEngine.EStrings.NewDeviceTree_Actions_Positioner);
				node.Tag = this;
				this.m_TreeNode = node;
				item.Nodes.Add(node);
				base.CreateMenuTree(node, mode);
			}
			else if (this.GetPort(0) != null)
			{
				// Outside tree mode the positioner adds no node of its own, and its child's items
				// go directly under item.
				this.GetPort(0).CreateMenuTree(item, mode);
			}
		}

		public override string GetToolTip()
		{
			return "DiSEqC 1.2 Positioner";
		}

		public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
		{
			// This runs first so the parent's devices are already recorded. The positioner then
			// takes slot 0 if it is still DT_NONE, otherwise slot 1.
			this.GetParent().UpdateProviderParamsFromTree(this, prov);
			int idx = (prov.ProviderParams.m_DiseqDevices[0].m_Type == BaseTypes.EDiseqTypes.DT_NONE) ? 0 : 1;
			prov.ProviderParams.m_DiseqDevices[idx].m_PortOrPosition = 0;
			prov.ProviderParams.m_DiseqDevices[idx].m_Type = BaseTypes.EDiseqTypes.DT_Positioner;
		}

		public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
		{
			TvSourceItem parent;
			for (parent = this.GetParent(); parent.GetID() != TvSourceItem.EObjID.Tuner; parent = parent.GetParent())
			{
			}
			PEMain.st.Dialogs.DiseqPositionerDlg(owner, this, result_action);
		}
	}
}
