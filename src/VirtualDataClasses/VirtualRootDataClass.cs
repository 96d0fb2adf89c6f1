/*
 * Gives virtual root data a default IRootMember implementation. Object lookups go to the related
 * data object when it is itself an IRootMember, and every other member returns a fixed default.
 */
using System;
using ELDENIA.DataStore.Engine;

namespace ELDENIA.ADK.UI.VirtualDataClasses
{
	public abstract class VirtualRootDataClass : VirtualDataClass, IRootMember
	{
		protected VirtualRootDataClass(object oRelatedDataObject) : base(oRelatedDataObject)
		{
		}

		/// <summary>
		/// The related data object is disposed only on an explicit Dispose, not from a finalizer,
		/// and before the base class cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				IDisposable disposable = RelatedDataObject as IDisposable;
				if(disposable != null)
					disposable.Dispose();
			}

			base.Dispose (disposing);
		}

		public virtual string BuildNumber
		{
			get
			{
				return null;
			}
		}

		public virtual object Load(string path, bool writeAccess)
		{
			return null;
		}

		public virtual void Save(string path)
		{
		}

		/// <summary>
		/// Defaults to writable, so BCRootBase.IsReadOnly reports false for a valid root.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Never reports unsaved changes unless overridden.
		/// </summary>
		public virtual bool Dirty
		{
			get
			{
				return false;
			}
		}

		#region INoSQLite_Tasks Members

		public virtual string TaskListItems
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		#endregion

		#region INoSQLite_DocumentMemo Members

		public virtual string DocumentMemo
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		#endregion

		#region IRootMember Members

		public virtual int OMVersion
		{
			get
			{
				return 0;
			}
		}

		#endregion

		#region CommonMembers

        /// <summary>
        /// Virtual implementation does not provide header property values.
        /// </summary>
        /// <param name="property"></param>
        public virtual string GetPropertyValueByName(DataStore.Engine.CommonHeaderPropertiesEnum property)
        {
            return null;
        }

		#endregion

		#region IRootMember Members-Lookups

		public virtual object GetObjectByID(string id)
		{
			// If the related object is not an IRootMember, every ID resolves to null.
			if(RelatedDataObject is IRootMember)
				return ((IRootMember)RelatedDataObject).GetObjectByID(id);
			return null;
		}

		#endregion

		#region IRootMember Members

		/// <summary>
		/// The interface call goes through the virtual Load so that overrides take effect, but the
		/// returned object is discarded.
		/// </summary>
		void IRootMember.Load(string path, bool writeAccess)
		{
			Load(path, writeAccess);
		}

		void IRootMember.InitNew()
		{
		}

		#endregion
	}
}
