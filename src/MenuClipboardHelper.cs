/*
 * Keeps the Copy, Cut and Paste menu states in line with the focused control, and runs those three
 * commands on it. A focused-control state subscription drives OnFocusedControlHandler, which moves
 * the context-change handlers from the old control to the new one and then recalculates all three
 * states. Controls that implement the data source or target interfaces report their own effects
 * and build or accept data objects. Any other Control goes through DtoHelper and is refreshed on
 * key-up, mouse-up and selection change. Every command and refresh acts on
 * _previousFocusedControl.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;

using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.States;

namespace ELDENIA.ADK.UI
{
	/// <summary>
	/// This class helps providing copy and paste functionality throughout the applcication.
	/// </summary>
	class MenuClipboardHelper : IDisposable
	{
		private MenuServiceProvider _menuService;
		private object _previousFocusedControl;
		
		public MenuClipboardHelper(MenuServiceProvider menuService)
		{ 
			_menuService = menuService;

			// From here on, each change of the focused-control state runs OnFocusedControlHandler.
			_menuService.GetStateService().SubscribeState(new StateChangeHandler(OnFocusedControlHandler), "Application_FocusedControl", true);
		}

		#region IDisposable Members
		public void Dispose()
		{
			// Unsubscribing first keeps any later focus change from reattaching handlers. The null
			// focus that follows then disables Copy, Cut and Paste, because a null source yields
			// no effects and a null target is not a Control.
			_menuService.GetStateService().UnsubscribeState(new StateChangeHandler(OnFocusedControlHandler), "Application_FocusedControl");
			// lets go of the recorded control's events as a focus on nothing does
			OnFocusedControlHandler(new Application_FocusedControl(null));
		}
		#endregion

		#region Helpers
		/// <summary>
		/// Writes the state only when none is recorded yet or its Value differs, so repeating an
		/// unchanged value leaves the state service untouched.
		/// </summary>
		private void SetStateBool(StateBoolean newState)
		{
			StateBoolean oldState = (StateBoolean)_menuService.GetStateService().GetState(newState.GetType());
			if(oldState!=null)
			{
				if(oldState.Value!=newState.Value)
					_menuService.GetStateService().SetState(newState);
			}
			else
				_menuService.GetStateService().SetState(newState);
		}
		internal void RefreshCutCopyStates()
		{
			SourceContextChangedHandler(_previousFocusedControl, EventArgs.Empty);
		}
		
		internal void RefreshPasteState()
		{
			TargetContextChangedHandler(_previousFocusedControl, EventArgs.Empty);
		}

		#endregion

		#region State change
		/// <summary>
		/// Other state types are ignored. Handlers are detached from the old control before
		/// _previousFocusedControl is overwritten; in the reverse order the old control would keep
		/// calling in after focus moved. Each subscribe and unsubscribe swallows its own failure,
		/// so one misbehaving control does not stop the switch.
		/// </summary>
		private void OnFocusedControlHandler(StateBase State)
		{
			Application_FocusedControl fc = State as Application_FocusedControl;
			if(fc!=null)
			{
				//unsubscribe previous component
				try
				{
					// A data source reports changes through SourceContextChanged; a plain Control
					// has no such event, so key-up, mouse-up and selection-change handlers stand
					// in for it.
					IDataSourceControl oldSrc = _previousFocusedControl as IDataSourceControl;
					
					if(oldSrc!=null)
						oldSrc.SourceContextChanged -= new DTOContextChangedEventHandler(SourceContextChangedHandler);
					else if (_previousFocusedControl is Control)
						DtoHelper.UnsubscribeContextChangedEventsToStandardControl((Control)_previousFocusedControl,
							new KeyEventHandler(standardCtrl_KeyUp), new MouseEventHandler(standardCtrl_MouseUp), standardCtrl_selectionChanged);

				}catch	{}
				
				IDataTargetControl oldTarg = _previousFocusedControl as IDataTargetControl;
				if(oldTarg!=null)
					try
					{
						oldTarg.TargetContextChanged -= new DTOContextChangedEventHandler(TargetContextChangedHandler);
					}
					catch	{}

				//subscribe on new component.
				_previousFocusedControl = fc.Value;
				IDataSourceControl newSrc = fc.Value as IDataSourceControl;
				if(newSrc!=null)
				{
					//check if there is the source interface
					try
					{
						newSrc.SourceContextChanged += new DTOContextChangedEventHandler(SourceContextChangedHandler);
					}catch	{}
				}
				else if (_previousFocusedControl is Control)
					DtoHelper.SubscribeContextChangedEventsToStandardControl((Control)_previousFocusedControl,
						new KeyEventHandler(standardCtrl_KeyUp), new MouseEventHandler(standardCtrl_MouseUp), standardCtrl_selectionChanged );

				//force the state change
				SourceContextChangedHandler(fc.Value, EventArgs.Empty);

				IDataTargetControl newTarg = fc.Value as IDataTargetControl;
				if(newTarg!=null)
					//check if there is the target interface
					try
					{
						newTarg.TargetContextChanged += new DTOContextChangedEventHandler(TargetContextChangedHandler);
					}catch	{}
				
				TargetContextChangedHandler(fc.Value, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Copy follows the Copy bit and Cut follows the Move bit. A source reporting only Copy
		/// enables Copy and disables Cut, and a null source disables both. An exception leaves both
		/// states as they were.
		/// </summary>
		private void SourceContextChangedHandler(object source, EventArgs e)
		{
			try
			{
				IDataSourceControl dataSource = source as IDataSourceControl;
				DragDropEffects sourceEffects = DragDropEffects.None;

				if(dataSource!=null)
					sourceEffects = dataSource.GetSourceEffects();
				else if (source is Control)
					sourceEffects = DtoHelper.GetSourceEffectsFromStandardControl((Control)source);
				
				SetStateBool(new MenuService_CopyEnabled((sourceEffects & DragDropEffects.Copy) == DragDropEffects.Copy));
				SetStateBool(new MenuService_CutEnabled((sourceEffects & DragDropEffects.Move) == DragDropEffects.Move));
			}
			catch(Exception) {}

		}

		/// <summary>
		/// Paste is enabled only if the target is a Control, the clipboard holds a DataObject with
		/// at least one format, and the target accepts Copy or Move for it. Every other path,
		/// including an interface target accepting neither, ends with Paste disabled.
		/// </summary>
		private void TargetContextChangedHandler(object target, EventArgs e)
		{
			try
			{
				if(target is Control)
				{
					// A clipboard object that is not a DataObject becomes null here and counts as
					// empty.
					DataObject data = Clipboard.GetDataObject() as DataObject;
					if(data!=null && data.GetFormats().Length>0)
					{
						IDataTargetControl dataTarget = target as IDataTargetControl;
						if(dataTarget!=null)
						{
							DragDropEffects targetEffects = dataTarget.GetTargetEffects(data);
							if(((DragDropEffects.Move|DragDropEffects.Copy)&targetEffects & (DragDropEffects.Move|DragDropEffects.Copy))!=0)
							{
								SetStateBool(new MenuService_PasteEnabled(true));
								return;
							}
						} 
						else
						{
							bool enTarg = (DtoHelper.GetTargerEffectsFromStandardControl((Control)target, data) & (DragDropEffects.Move|DragDropEffects.Copy)) != 0;
							SetStateBool(new MenuService_PasteEnabled(enTarg));
							return;
						}
					}
				}
				
				SetStateBool(new MenuService_PasteEnabled(false));
			}
			catch(Exception)
			{
				// no paste where the clipboard or the target cannot tell
				SetStateBool(new MenuService_PasteEnabled(false));
			}
		}

		#endregion

		#region Copy & Paste execution
		/// <summary>
		/// The data source builds a Copy data object. If it carries the DtoHelper format, each
		/// item's RequestedOperation is set to Copy by reflection, whose binding flags also reach a
		/// non-public setter, and the items are written back. Paste is refreshed afterwards because
		/// the clipboard changed.
		/// </summary>
		internal void OnCopyItem(object sender)
		{
			IDataSourceControl dataSource = _previousFocusedControl as IDataSourceControl;
			DataObject data = null;
			if(dataSource!=null)
			{
				data = dataSource.CreateDataObject(DragDropEffects.Copy);
				if(data!=null && data.GetDataPresent(DtoHelper.FormatName))
				{
					DataItem[] dataItems = DtoHelper.DataItemsFromDataObject(data);
					if(dataItems !=null)
					{
						foreach(DataItem di in dataItems)
							di.GetType().GetProperty("RequestedOperation",
								BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(di, DragDropEffects.Copy, null);
						DtoHelper.AssignDataToDataObject(data, dataItems);
					}
				}
			}
			else
				data = DtoHelper.CopyFromStandardControl((Control)_previousFocusedControl);

			// The true argument keeps the data on the clipboard after the application exits.
			if(data!=null)
				Clipboard.SetDataObject(data, true);
			
			RefreshPasteState();
		}
		
		/// <summary>
		/// Works like OnCopyItem but with Move; Cut and Copy are refreshed as well, since the
		/// source's selection may have changed.
		/// </summary>
		internal void OnCutItem(object sender)
		{
			IDataSourceControl dataSource = _previousFocusedControl as IDataSourceControl;
			DataObject data = null;
			if(dataSource!=null)
			{
				data = dataSource.CreateDataObject(DragDropEffects.Move);
				if(data!=null && data.GetDataPresent(DtoHelper.FormatName))
				{
					DataItem[] dataItems = DtoHelper.DataItemsFromDataObject(data);
					if(dataItems !=null)
					{
						foreach(DataItem di in dataItems)
						{
							di.GetType().GetProperty("RequestedOperation",
								BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(di, DragDropEffects.Move, null);
						}
						DtoHelper.AssignDataToDataObject(data, dataItems);
					}
				}
			}
			else
				data = DtoHelper.CutFromStandardControl((Control)_previousFocusedControl);

			if(data!=null)
				Clipboard.SetDataObject(data, true);
			
			RefreshCutCopyStates();
			RefreshPasteState();
		}
		
		/// <summary>
		/// For an interface target, the offered effects narrow to one: Move if the target allows it
		/// and the first item requested Move, otherwise Copy if allowed, otherwise None. For
		/// example, a Copy|Move target with Copy items gets Copy, and a Move-only target with Copy
		/// items gets None.
		/// </summary>
		internal void OnPasteItem(object sender)
		{
			DataObject data = Clipboard.GetDataObject() as DataObject;
			if(data!=null && data.GetFormats().Length>0)
			{
				IDataTargetControl dataTarget = _previousFocusedControl as IDataTargetControl;
				if(dataTarget!=null)
				{
					DragDropEffects targetEffects = dataTarget.GetTargetEffects(data);
					DataItem[] dataItems;

					if(data.GetDataPresent(DtoHelper.FormatName))
					{
						dataItems = DtoHelper.DataItemsFromDataObject(data);
						if(dataItems!=null && dataItems.Length>0)
						{
							DragDropEffects effect = dataItems[0].RequestedOperation;
							targetEffects &= (DragDropEffects.Copy | DragDropEffects.Move);
							if((targetEffects & effect & DragDropEffects.Move) == DragDropEffects.Move)
								targetEffects = DragDropEffects.Move;
							else if ((targetEffects & DragDropEffects.Copy) == DragDropEffects.Copy)
								targetEffects = DragDropEffects.Copy;
							else 
								targetEffects = DragDropEffects.None;
						}
					}
					// Without the DtoHelper format or with no items, the target's own effects pass
					// through unchanged.
					TransferDataDTArgs e = new TransferDataDTArgs(data, targetEffects);
					dataTarget.TransferData(e);
				}
				else
					DtoHelper.PasteToStandardControl((Control)_previousFocusedControl, data);
			}

			RefreshCutCopyStates();
			RefreshPasteState();
		}

		#endregion

		#region StandardControlEvents
		/// <summary>
		/// These three handlers refresh Cut and Copy for plain controls after any key, mouse or
		/// selection change.
		/// </summary>
		private void standardCtrl_KeyUp(object sender, KeyEventArgs e)
		{
			RefreshCutCopyStates();
		}

		private void standardCtrl_MouseUp(object sender, MouseEventArgs e)
		{
			RefreshCutCopyStates();
		}

		private void standardCtrl_selectionChanged(object sender, EventArgs e)
		{
			RefreshCutCopyStates();
		}

		#endregion
	}
}
