namespace ELDENIA.ADK.UI.BusinessClasses
{
    public class BCProxyObject : BCBase
    {
        #region Constructors
        public BCProxyObject(IPropertyEditor dataObject)
            : base(new DataObjectInfo(dataObject))
        {
        }
        #endregion

        #region IBusinessClass Members
        /// <summary>
        /// Convenience class member to return the property editored object.
        /// </summary>
        public override IPropertyEditor PropertyEditor
        {
            // Null when the underlying data is not an IPropertyEditor.
            get { return UnderlyingData as IPropertyEditor; }
        }

        /// <summary>
        /// Generate a semi-unique identifier from the business class type name and the hash code from the
        /// underlying data object.
        /// </summary>
        /// <returns>
        /// $(businessClassTypeName)$(DataProviderHashCode).  If the underlying data cannot be read the
        /// status is set to an invalid data reference and null is returned.
        /// </returns>
        protected override string InitBCBaseID()
        {
            // Set before the read so a status left invalid by an earlier failure clears when this
            // read succeeds.
            Status = BusinessClassStatus.Valid;
            string res;
            try
            {
                // Hash codes can collide, so the ID is only semi-unique. Any exception here,
                // including a null UnderlyingData, is caught below.
                res = "BCProxyObject" + UnderlyingData.GetHashCode().ToString();
            }
            catch
            {
                Status = BusinessClassStatus.InvalidDataReference;
                return null;
            }

            return res;
        }
        #endregion
    }
}
