/*
 * Models the satellite part of a TV source device tree: Switch and Lnb nodes hold child ports, and
 * each SatellitePosition leaf owns a SatelliteTunerProvider. Tuning parameters are built
 * bottom-up. A SatellitePosition clears both Diseq slots in its provider's params and calls its
 * parent's UpdateProviderParamsFromTree, and each Switch or Lnb calls its own parent first and
 * then writes its fields, so the outermost switch fills slot 0 and the next one fills slot 1. An
 * Lnb keeps its positions as pairs of position and alias, which it rebuilds into SatellitePosition
 * children, saves as a semicolon-separated string and writes to the log. A Switch sizes its port
 * array from its Diseq type and keeps the existing children when the type changes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Providers.Satellite.Objects
{
	public class SatellitePosition : TVSourceSatelliteItem
	{
		/// <summary>
		/// Lnb uses this value as the position key in FindByPosition and GetPositionsList.
		/// </summary>
		internal int GetPositionx10()
		{
			return m_Provider.ProviderParams.m_AngularPositionX10;
		}
		internal int GetAlias()
		{
			return m_Provider.m_Alias;
		}
		/// <summary>
		/// Assigned only in the constructor, and GetProviders hands out this same instance.
		/// </summary>
		SatelliteTunerProvider m_Provider;
		public SatellitePosition(TvSourceItem Parent,int pos,int alias) : base(Parent)
		{
			// With no parent the provider gets a null type, and UpdateProviderParamsFromTree then
			// returns without changing anything.
			ProviderType type = null;
			if (Parent!=null) type=Parent.GetTuner();
			m_Provider = new SatelliteTunerProvider(type,this,pos,alias);
		}
		public override EObjID GetID() { return EObjID.SatPosition; }

		public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
		{
			// A position has no dialog of its own, so the parent's settings dialog opens instead.
			GetParent().ShowDialog(owner, result_action);
		}
		public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
		{
			// Without a provider type there is no device ID to set, so the tree walk is skipped.
			if (m_Provider == null || m_Provider.GetProviderType() == null) return;
			m_Provider.ProviderParams.m_DeviceID = m_Provider.GetProviderType().GetDeviceID();
			// Both Diseq slots are cleared before the walk up the tree, because each Switch takes
			// slot 0 only while it is still DT_NONE; stale types left here would push every switch
			// into slot 1.
			m_Provider.ProviderParams.m_DiseqDevices[0].m_Type = BaseTypes.EDiseqTypes.DT_NONE;
			m_Provider.ProviderParams.m_DiseqDevices[1].m_Type = BaseTypes.EDiseqTypes.DT_NONE;
			GetParent().UpdateProviderParamsFromTree(this,prov);
			// Runs after the parents have filled the slots: any slot typed as a positioner gets
			// this position's alias as its port or position value.
			for (int i = 0; i < m_Provider.ProviderParams.m_DiseqDevices.Length; i++)
			{
				if (m_Provider.ProviderParams.m_DiseqDevices[i].m_Type == BaseTypes.EDiseqTypes.DT_Positioner)
				{
					m_Provider.ProviderParams.m_DiseqDevices[i].m_PortOrPosition = m_Provider.m_Alias;
				}
			}
		}
		public override void GetProviders(List<Provider> list,EGetProvidersType type)
		{
			list.Add(m_Provider);
		}
		public string GetCaption()
		{
			return m_Provider.GetCaption();
		}
		public override string GetToolTip()
		{
			return m_Provider.GetToolTip();
		}
		internal override void CreateMenuTree(MenuTree.Item item,MenuTree.EMode mode)
		{
			// Always added as a leaf node, the same way in every mode, with no recursion into
			// children.
			MenuTree.Item node = new MenuTree.Item();
			node.Text = m_Provider.GetCaption();
			node.ImageIndex = MenuTree.EImages.AdditionPositionfForLnb;
			node.Tag = this;
			m_TreeNode = node;
			item.Nodes.Add(node);
		}
	};

	public class TVSourceSatelliteItem : TvSourceItem
	{
		public TVSourceSatelliteItem(TvSourceItem parent) : base(parent)
		{
		}
	};

	public class Lnb : TVSourceSatelliteItem
	{
		const int C_LOF1 = 9750000;
		const int C_LOF2 = 10600000;
		const int C_SWITCH = 11700000;
		public int m_LOF1 = C_LOF1;
		public int m_LOF2 = C_LOF2;
		public int m_Switch = C_SWITCH;
		public bool m_bPower = true;
		public BaseTypes.ELnbTypes m_LnbType;

		/// <summary>
		/// The count follows the position list rather than a device type, and SetPositionsList and
		/// SetPositionsAsString never leave it empty.
		/// </summary>
		List<SatellitePosition> m_Ports = new List<SatellitePosition>();

		public Lnb(TvSourceItem Parent) : base(Parent)
		{
			
		}
		public override EObjID GetID() { return EObjID.LNB; }
	
		public override string GetToolTip()
		{
			string type = "";
			// A type not listed here leaves the text empty, giving just "LNB: ".
			switch (m_LnbType)
			{
				case BaseTypes.ELnbTypes.LNB_UNIVERSAL: 
					type = PEMain.st.GetString(ProvidersEngine.EStrings.LNB_TYPE_KU_Universal); 
					break;
				case BaseTypes.ELnbTypes.LNB_CIRCULAR: 
					type = PEMain.st.GetString(ProvidersEngine.EStrings.LNB_TYPE_KU_Circular); 
					break;
				case BaseTypes.ELnbTypes.LNB_CBandFixed: 
					type = PEMain.st.GetString(ProvidersEngine.EStrings.LNB_TYPE_C_Band); 
					break;
				case BaseTypes.ELnbTypes.LNB_CBandStacked: 
					type = PEMain.st.GetString(ProvidersEngine.EStrings.LNB_TYPE_C_Band_Bandstacked); 
					break;
			}
			return string.Format("LNB: {0}",type);
		}
		internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
		{
			// In tree mode this LNB gets its own node, and the base call receives that node, so
			// whatever it adds sits beneath it; other modes pass the caller's item straight
			// through.
			if (mode == MenuTree.EMode.Tree)
			{
				MenuTree.Item node = new MenuTree.Item();
				node.ImageIndex = MenuTree.EImages.LNB;
				node.Text = GetToolTip();
				node.Tag = this;
				m_TreeNode = node;
				item.Nodes.Add(node);
				base.CreateMenuTree(node, mode);
			}
			else
			{
				base.CreateMenuTree(item, mode);
			}
		}
		public override int GetPortCount()
		{
			return m_Ports.Count;
		}
		public override void SetPort(int idx, TvSourceItem child)
		{
			// The cast throws if child is not a SatellitePosition, and idx must already exist
			// because List indexing does not grow the list.
			m_Ports[idx] = (SatellitePosition)child;
		}
		public override TvSourceItem GetPort(int idx)
		{
			return m_Ports[idx];
		}
		/// <summary>
		/// Returns the first matching index, skipping null ports, or -1 if nothing matches.
		/// </summary>
		public int FindByPosition(int pos)
		{
			for (int j = 0; j < m_Ports.Count; j++)
			{
				if (m_Ports[j] != null)
				{
					if (m_Ports[j].GetPositionx10() == pos)
					{
						return j;
					}
				}
			}
			return -1;
		}
		public List<int> GetLnbPositionsList()
		{
			var list = GetPositionsList();
			// Falls back to a single 0,0 pair so callers always get at least one position and
			// alias.
			if (list.Count == 0)
			{
				list.Add(0);
				list.Add(0);
			}
			return list;
		}
		public void SetFirstPosition(List<int> lnbPositions, int pos)
		{
			int found = -1;
			for (int i = 0; i < lnbPositions.Count; i += 2)
			{
				if (lnbPositions[i] == pos)
				{
					found = i;
				}
			}
			if (found < 0)
			{
				if (lnbPositions.Count == 0)
				{
					lnbPositions.Add(pos);
					lnbPositions.Add(0);
				}
				else
				{
					lnbPositions[0] = pos;
					lnbPositions[1] = 0;
				}
			}
			SetPositionsList(lnbPositions);
		}
		public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
		{
			PEMain.st.Dialogs.LnbSettingDlg(owner,this,result_action);
		}
		void LogLnb()
		{
			if (ProvidersManager._m.g_Log.IsLogEnabled)
			{
				// Integer division truncates the three values and the power flag prints as 1 or 0;
				// the flat position list follows, each value ending in a semicolon.
				string postfix = string.Format($" [lof1:{m_LOF1/1000} lof2:{m_LOF2/1000} sw:{m_Switch/1000} pw:{(m_bPower?(byte)1:(byte)0)}] ");
				foreach (int pos in GetPositionsList())
				{
					postfix += pos.ToString()+";";
				}
				ProvidersManager._m.g_Log.WriteLine(GetTvSourceItemName(this)+postfix);
			}
		}
		internal override void Save(ProvidersConfigFile ini, string key)
		{
			ini.WriteInt(key, "LOF1", m_LOF1);
			ini.WriteInt(key, "LOF2", m_LOF2);
			ini.WriteInt(key, "Switch", m_Switch);
			ini.WriteBool(key, "Power", m_bPower);
			ini.WriteInt(key, "Type", (int)m_LnbType);
			// The pairs are joined with semicolons, so [192,1,130,2] is stored as "192;1;130;2",
			// which SetPositionsAsString reads back.
			var list = GetPositionsList();
			string s = "";
			for (int i = 0; i < list.Count; i++)
			{
				if (!string.IsNullOrEmpty(s))
					s += ";";
				s += list[i].ToString();
			}
			ini.WriteString(key, "ListName", s);
			ini.WriteInt(key, "ID", (int)GetID());
			LogLnb();
		}
		internal override void Load(ProvidersConfigFile ini, string key)
		{
			// Defaults are restored first so that any key missing from the file falls back to the
			// constant rather than to the value held before.
			m_LOF1 = C_LOF1;
			m_LOF2 = C_LOF2;
			m_Switch = C_SWITCH;
			m_bPower = true;
			m_LnbType = BaseTypes.ELnbTypes.LNB_UNIVERSAL;
			m_LOF1 = ini.ReadInt(key, "LOF1", m_LOF1);
			m_LOF2 = ini.ReadInt(key, "LOF2", m_LOF2);
			m_Switch = ini.ReadInt(key, "Switch", m_Switch);
			m_bPower = ini.ReadBool(key, "Power", m_bPower);
			m_LnbType = (BaseTypes.ELnbTypes)ini.ReadInt(key, "Type", (int)m_LnbType);
			// The stored list is applied only when no ports exist yet, so an LNB that already has
			// positions keeps them.
			if (GetPortCount() < 1)
			{
				SetPositionsAsString(ini.ReadString(key, "ListName", ""));
			}
			LogLnb();
		}
		public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
		{
			// The parent is updated first, so these LNB settings are written last and are the ones
			// the provider keeps.
			GetParent().UpdateProviderParamsFromTree(this, prov);
			prov.ProviderParams.m_LnbType = m_LnbType;
			prov.ProviderParams.m_LOF1 = m_LOF1;
			prov.ProviderParams.m_LOF2 = m_LOF2;
			prov.ProviderParams.m_Switch = m_Switch;
			prov.ProviderParams.m_Power = m_bPower;
		}
		public List<int> GetPositionsList()
		{
			// Builds a flat list of pairs [position, alias, position, alias, ...], skipping null
			// ports and any port that is not a SatellitePosition.
			var list = new List<int>() ;
			for (int i = 0; i < GetPortCount(); i++)
			{
				if (GetPort(i)!=null && GetPort(i) is SatellitePosition)
				{
					SatellitePosition p = (SatellitePosition)GetPort(i);
					list.Add(p.GetPositionx10());
					list.Add(p.GetAlias());
				}
			}
			return list;
		}
		public void SetPositionsList(List<int> list)
		{
			// The list must hold complete pairs, because list[i+1] is read for every even i. Each
			// rebuild creates new SatellitePosition objects, and an empty list still leaves one
			// 0,0 position.
			m_Ports.Clear();
			for (int i = 0; i < list.Count; i+= 2)
			{
				m_Ports.Add(new SatellitePosition(this,list[i],list[i+1]));
			}
			if (m_Ports.Count == 0)
			{
				m_Ports.Add(new SatellitePosition(this, 0, 0));
			}
		}
		void SetPositionsAsString(string s)
		{
			m_Ports.Clear();
			var tokens = s.Split(new char[]{ ';' });
			// Stopping at Length - 1 drops an unpaired trailing token. An empty string splits into
			// one empty token, so no pair is read and the 0,0 fallback applies.
			for (int i = 0; i < tokens.Length - 1; i += 2)
			{
				SatellitePosition p = new SatellitePosition(this, Tools.MyStrings.SafeToInt(tokens[i]), Tools.MyStrings.SafeToInt(tokens[i + 1]));
				m_Ports.Add(p);
			}
			if (m_Ports.Count == 0)
			{
				m_Ports.Add(new SatellitePosition(this, 0, 0));
			}
		}
		public int GetAliasForPosition(int p)
		{
			// Returns -1 when no port has that position; otherwise it returns that port's alias.
			int idx = FindByPosition(p);
			if (idx < 0)
				return idx;
			return m_Ports[idx].GetAlias();
		}
	};

	public class Switch : TVSourceSatelliteItem
	{
		/// <summary>
		/// The field initializer runs before the constructor body, so the constructor sizes the
		/// port array for DT_10.
		/// </summary>
		BaseTypes.EDiseqTypes m_Type = BaseTypes.EDiseqTypes.DT_10;
		TvSourceItem[] m_Ports;
		/// <summary>
		/// Holds the type chosen in the settings dialog until it is confirmed; MyResultAction
		/// applies it only on a positive result.
		/// </summary>
		public BaseTypes.EDiseqTypes m_TempType;
		/// <summary>
		/// Wraps the caller's result action so that the chosen type is applied before the wrapped
		/// action runs.
		/// </summary>
		class MyResultAction : ProvidersEngine.DialogResultAction
		{
			Switch _Switch;
			public MyResultAction(ProvidersEngine.DialogResultAction v,Switch pt) : base(v)
			{
				_Switch = pt;
			}
			public override void Action(bool result)
			{
				if (result)
				{
					_Switch.SetSwitchType(_Switch.m_TempType);
				}
				base.Action(result);
			}
		};
		public Switch(TvSourceItem Parent) : base(Parent)
		{
			SetSwitchType(m_Type);
		}
		public override string GetToolTip()
		{
			string type = "";
			switch(m_Type)
			{
				case BaseTypes.EDiseqTypes.DT_10: type = "DiSEq 1.0"; break;
				case BaseTypes.EDiseqTypes.DT_11: type = "DiSEq 1.1"; break;
				case BaseTypes.EDiseqTypes.DT_TONE_BUST: type = "Tone Bust"; break;
				case BaseTypes.EDiseqTypes.DT_22KHZ: type = "22 Khz"; break;
				case BaseTypes.EDiseqTypes.DT_MutltiSwitch: type = "Multiswitch"; break;
			}
			return string.Format("Switch : {0} ports ({1})", GetPortCount(),type);
		}
		public override int GetPortCount()
		{
			switch (m_Type)
			{
				case BaseTypes.EDiseqTypes.DT_10: return 4;
				case BaseTypes.EDiseqTypes.DT_11: return 16;
				case BaseTypes.EDiseqTypes.DT_TONE_BUST: return 2;
				case BaseTypes.EDiseqTypes.DT_22KHZ: return 2;
				case BaseTypes.EDiseqTypes.DT_MutltiSwitch: return 4;
			}
			// Types not listed, including DT_NONE, have no ports.
			return 0;
		}
		public override void SetPort(int idx, TvSourceItem child)
		{
			// Out-of-range indexes are ignored rather than thrown.
			if (idx >= 0 && idx < m_Ports.Length)
			{
				m_Ports[idx] = child;
			}
		}
		public override TvSourceItem GetPort(int idx)
		{
			return m_Ports[idx];
		}
		public override EObjID GetID() { return EObjID.Switch; }
		internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
		{
			if (mode == MenuTree.EMode.Tree)
			{
				MenuTree.Item node = new MenuTree.Item();
				node.Text = m_Type == BaseTypes.EDiseqTypes.DT_MutltiSwitch ? PEMain.st.GetString(ProvidersEngine.EStrings.NewDeviceTree_Node_Multiswitch) : PEMain.st.GetString(ProvidersEngine.EStrings.NewDeviceTree_Node_Switch);
				node.ImageIndex = MenuTree.EImages.Switch;
				node.Tag = this;
				m_TreeNode = node;
				item.Nodes.Add(node);
				base.CreateMenuTree(node, mode);
			}
			else
			{
				base.CreateMenuTree(item, mode);
			}
		}
		public override void ShowDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction result_action)
		{
			MyResultAction a = new MyResultAction(result_action,this);
			PEMain.st.Dialogs.SwitchSettingsDlg(owner,this,a);
		}
		internal override void Save(ProvidersConfigFile ini, string key)
		{
			base.Save(ini, key);
			ini.WriteInt(key, "Type", (int)m_Type);
		}
		internal override void Load(ProvidersConfigFile ini, string key)
		{
			// The type is set before base.Load, so the port array already has the stored type's
			// size when base loading runs.
			SetSwitchType((BaseTypes.EDiseqTypes)ini.ReadInt(key, "Type", (int)BaseTypes.EDiseqTypes.DT_10));
			base.Load(ini, key);
		}
		public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
		{
			GetParent().UpdateProviderParamsFromTree(this, prov);

			// Parents run first, so the outermost switch finds slot 0 still DT_NONE and takes it,
			// and the switch below it takes slot 1.
			int devIdx = prov.ProviderParams.m_DiseqDevices[0].m_Type == BaseTypes.EDiseqTypes.DT_NONE ? 0 : 1;
			prov.ProviderParams.m_DiseqDevices[devIdx].m_Type = m_Type;
			prov.ProviderParams.m_DiseqDevices[devIdx].m_PortOrPosition = 0;
			// The port is found by reference: the index of the child that started this call
			// becomes the port number, and if child is not among the ports the value stays 0.
			for (int i = 0; i < GetPortCount(); i++)
			{
				if (GetPort(i) == child)
				{
					prov.ProviderParams.m_DiseqDevices[devIdx].m_PortOrPosition = i;
				}
			}
		}
		public void SetSwitchType(BaseTypes.EDiseqTypes type)
		{
			// Reallocates the ports for the new type and copies the overlapping children. Going
			// from DT_11 (16 ports) to DT_10 (4) keeps ports 0 to 3 and drops the rest, and
			// DT_NONE sets the array to null.
			m_Type = type;
			var old = m_Ports;
			if (type == BaseTypes.EDiseqTypes.DT_NONE)
				m_Ports = null;
			else
				m_Ports = new TvSourceItem[GetPortCount()];
			if (old != null && m_Ports != null)
			{
				for (int i = 0; i < m_Ports.Length && i < old.Length; i++)
				{
					m_Ports[i] = old[i];
				}
			}
		}
		public BaseTypes.EDiseqTypes GetSwitchType()
		{
			return m_Type;
		}
	};
}
