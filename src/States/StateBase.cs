using System;

using ELDENIA.ADK.UI.Registration;



namespace ELDENIA.ADK.UI.States
{
	/// <summary>
	/// The StateBase class is serves as the base class for all <see cref="ELDENIA.ADK.UI.EditorWindow" />
	/// state objects.  A state object is used to control the state of the <see cref="ELDENIA.ADK.UI.EditorWindow" />
	/// and all it's child controls.
	/// </summary>
	public abstract class StateBase : IDisposable
	{
		/// <summary>
		/// Shown for states that have no readable representation of their own.
		/// </summary>
		private const string m_ToStringDefault = "«Complex Structure»";

		private string m_SenderID;
		
		/// <summary>
		/// Gets a unique identifier for the state object type.
		/// </summary>
		/// <returns>The unique class identifier</returns>
		public virtual string ID
		{
			get
			{
				// Defaults to the runtime type name, so all instances of a type share one ID.
				// Types with the same name in different namespaces also get the same ID.
				return this.GetType().Name;
			}
		} // public virtual string ID


		/// <summary>
		/// Used to return a representation of the <b>StateObject</b>.
		/// </summary>
		/// <returns>The string representation of the <b>StateObject</b>.</returns>
		public override string ToString()
		{
			return StateBase.m_ToStringDefault;
		} // public override string ToString


		public void IgnoreSender(object sender)
		{
			if (sender != null)
			{
				// Stores the sender's hash code followed by "_". A null sender leaves the stored
				// value as it was.
				m_SenderID = sender.GetHashCode().ToString() + "_";
			}
		} // public void IgnoreSender


		public string IgnoredSenderID
		{
			// Null until IgnoreSender is called with a non-null sender.
			get { return m_SenderID; }
		} // public string IgnoredSenderID


		public virtual void Dispose()
		{
		}
	} // public abstract class StateBase

	
	/// <summary>
	/// The StateObject class is serves as the base class for all <see cref="ELDENIA.ADK.UI.EditorWindow" />
	/// state objects.  A state object is used to control the state of the <see cref="ELDENIA.ADK.UI.EditorWindow" />
	/// and all it's child controls.
	/// </summary>
	public class StateObject : StateBase
	{
		private object m_Value;
		
		/// <summary>
		/// Constructs a <b>StateObject</b> object with the specified value.
		/// </summary>
		/// <param name="oValue">The value associated with the state.</param>
		public StateObject(object oValue)
		{
			m_Value = oValue;
		} // public StateObject


		public virtual object Value
		{
			get
			{
				return m_Value;
			}
		} // Value
		
		
		public override string ToString()
		{
			if (m_Value != null)
			{
				string val = null;
				
				try
				{
					// Reads a public Name property matched without regard to case. A missing
					// property or a non-string Name throws, and the catch falls back to ToString.
					// A Name that returns null gives null here.
					val = (string) m_Value.GetType().InvokeMember("Name", 
							System.Reflection.BindingFlags.IgnoreCase |
							System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
							System.Reflection.BindingFlags.GetProperty,
							null, m_Value, null);
				} catch
				{
					val = m_Value.ToString();
				}
				
				return val;
			}
			else
			{
				return base.ToString();
			}
		} // ToString


		public override void Dispose()
		{
			// Only drops the reference. The value itself is not disposed.
			m_Value = null;
		} // Dispose
	} // public class StateObject : StateBase
	
	
	/// <summary>
	/// The Application_CultureInfo class is an updateable state object used to
	/// contain the <see cref="System.Globalization.CultureInfo" /> for internationalization purposes
	/// resulting in an update of the <see cref="ELDENIA.ADK.UI.EditorWindow" />.
	/// </summary>
	[StateAttribute(typeof(UICultureEditor))]
	public class Application_CultureInfo : StateObject
	{
		/// <summary>Culture Info buffer.</summary>
		protected System.Globalization.CultureInfo m_cultureInfo;


		/// <summary>
		/// Constructs an Application_CultureInfo state object with the specified value.
		/// </summary>
		/// <param name="ci">The culture info used to initialize the state object.</param>
		public Application_CultureInfo(System.Globalization.CultureInfo ci) : base(ci) 
		{
			// Kept in a separate field, so Value and UICultureInfo are unaffected by the base
			// Dispose clearing its own reference.
			m_cultureInfo = ci;
		}// public Application_CultureInfo


		/// <summary>
		/// Gets the culture info.
		/// </summary>
		public override object Value
		{
			get
			{
				return m_cultureInfo;
			} // get
		} // public override object Value


		public System.Globalization.CultureInfo UICultureInfo
		{
			get
			{
				return m_cultureInfo;
			} // get
		} // public System.Globalization.CultureInfo UICultureInfo


		/// <summary>
		/// Returns a string object that represents itself.
		/// </summary>
		public override string ToString()
		{
			return m_cultureInfo.DisplayName;
		} // public override string ToString
	} // public class Application_CultureInfo : StateObject
	
	
	
	/// <summary>
	/// The <b>StateBoolean</b> class serves as the base 
	/// class for all boolean <see cref="ELDENIA.ADK.UI.EditorWindow" /> state objects.  
	/// A state object is used to control the state of the
	/// <see cref="ELDENIA.ADK.UI.EditorWindow" /> and all it's child controls.
	/// </summary>
	public class StateBoolean : StateBase
	{
		private bool m_Value;
		
		/// <summary>
		/// Constructs a <b>StateBoolean</b> object with the specified value.
		/// </summary>
		/// <param name="bValue">The boolean value associated with the state.</param>
		public StateBoolean(bool bValue)
		{
			m_Value = bValue;
		} // public StateBoolean


		/// <summary>
		/// Gets the boolean value.
		/// </summary>
		/// <returns>The boolean value of type <b>bool</b>.</returns>
		public bool Value
		{
			get
			{
				return m_Value;
			} // get
		} // Value


		/// <summary>
		/// Returns a string object that represents itself.
		/// </summary>
		public override string ToString()
		{
			return m_Value.ToString();
		} // public override string ToString


		/// <summary>
		/// Changes the value in place. The editor instead replaces the whole state object.
		/// </summary>
		internal void SetValue(bool newValue)
		{
			m_Value = newValue;
		} // internal void SetValue
	} // public class StateBoolean : StateBase
	

	/// <summary>
	/// The <b>Application_ApplicationLoaded</b> class is an updateable state object used to 
	/// enable/disable the <see cref="ELDENIA.ADK.UI.EditorWindow" />.
	/// </summary>
	[StateAttribute()]
	public class Application_ApplicationLoaded : StateBoolean
	{
		/// <summary>
		/// Constructs a <b>Application_ApplicationLoaded</b> state object with the 
		/// specified value.
		/// </summary>
		/// <param name="loaded">The boolean value to control the enable/disable state.</param>
		public Application_ApplicationLoaded(bool loaded) : base(loaded) 
		{
		} // public Application_ApplicationLoaded
	} // public class Application_ApplicationLoaded : StateBoolean
	
	
	
	/// <summary>
	/// Represents the control that had the focus when the focus was lost.
	/// </summary>
	[StateAttribute()]
	public class Application_FocusedControl : StateObject
	{
		public Application_FocusedControl(object ctrl) : base(ctrl) 
		{
		} // public Application_FocusedControl


		/// <summary>
		/// Uses the value's own ToString instead of the Name lookup in the base class.
		/// </summary>
		public override string ToString()
		{
			if (this.Value != null)
			{
				return this.Value.ToString();
			}
			else
			{
				return "<Null>";
			}
		} // public override string ToString
	} // public class Application_FocusedControl : StateObject


	/// <summary>
	/// The <b>StateBusinessClass</b> class is an abstract class serving as 
	/// the base class for all state objects contained in an 
	/// <see cref="ELDENIA.ADK.UI.EditorWindow" />.  A state object is 
	/// used to control the state of an <see cref="ELDENIA.ADK.UI.EditorWindow" /> and 
	/// all it's child controls.
	/// </summary>
	public abstract class StateBusinessClass : StateObject
	{
		/// <summary>
		/// Holds the same instance as the base field. Value is therefore the same object whether it
		/// is read through this type or through StateObject.
		/// </summary>
		private ELDENIA.ADK.UI.BusinessClasses.BCBase m_Value;
		
		/// <summary>
		/// Constructs a <b>StateBusinessClass</b> object with the specified value.
		/// </summary>
		/// <param name="oValue">The object associated with the state.</param>
		public StateBusinessClass(ELDENIA.ADK.UI.BusinessClasses.BCBase oValue) : base(oValue)
		{
			m_Value = oValue;
		} // public StateBusinessClass


		/// <summary>
		/// Gets the business class object.
		/// </summary>
		/// <returns>The business class object.</returns>
		public virtual ELDENIA.ADK.UI.BusinessClasses.BCBase Value
		{
			get
			{
				return m_Value;
			} // get
		} // Value


		/// <summary>
		/// Returns a string object that represents itself.
		/// </summary>
		public override string ToString()
		{
			try
			{
				if (m_Value != null)
				{
					// Objects deriving from BCObjectBase show their Name, and others show their
					// Label. The result reads like "name [ID]".
					string name = (m_Value is ELDENIA.ADK.UI.BusinessClasses.BCObjectBase)
						? ((ELDENIA.ADK.UI.BusinessClasses.BCObjectBase)m_Value).Name
						: m_Value.Label;
					
					return string.Format("{0} [{1}]", name, m_Value.ID);
				}
			} catch
			{
				// do nothing, mysterious exception thrown sometimes
			}
			
			// Any exception while building the text also ends up here.
			return "<null>";
		} // public override string ToString
	} // public abstract class StateBusinessClass : StateObject
} // namespace ELDENIA.ADK.UI.States
