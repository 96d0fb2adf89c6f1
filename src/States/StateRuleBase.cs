/*
 * Base for state rules holding a package ID and a priority fixed at construction; subclasses
 * implement Apply, which receives the new state by ref and returns a RuleResult.
 */
namespace ELDENIA.ADK.UI.States
{
	public abstract class StateRuleBase
	{
	    protected int m_Priority;
        protected string m_PackageID;

	    public abstract RuleResult Apply(ref StateBase newState);

		protected StateRuleBase(string packageID, int priority)
		{
			m_Priority = priority;
            m_PackageID = packageID;
		}

	    public int Priority
	    {
	        get
	        {
	            return m_Priority;
	        }
	    }

        public string PackageID
        {
            get
            {
                return m_PackageID;
            }
        }
	}
}
