/*
 * Persists an opaque byte payload keyed by a string evaluation identifier. Table and column names
 * are fixed by the Persistent attributes, not taken from the C# member names.
 */
using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel
{
    /// <summary>
    /// Class for holding Evaluation data.
    /// </summary>
    [Persistent("lI1LGhFIBVBbah")]
    public class EvaluationDataObject : LightModelObjectBase 
    {
        public EvaluationDataObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        private string evaluationId;
        private byte[] data;

        #region Private Methods

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        #endregion

        /// <summary>
        /// Evaluation ID field.
        /// </summary>
        [Persistent("tDTyJ2Ra3PsD0X")]
        [Indexed(Unique = true)]
        public string EvaluationId
        {
            get => this.evaluationId;
            // The unique index makes saving a second object with an identifier that is already
            // stored fail at the database.
            set => SetPropertyValue(nameof(EvaluationId), ref this.evaluationId, value);
        }

        /// <summary>
        /// Data field.
        /// </summary>
        [Persistent("7W9q2nGLHEmTkL")]
        public byte[] Data
        {
            get => this.data;
            // This class does not interpret the payload's format; it only reads and writes raw
            // bytes.
            set => SetPropertyValue(nameof(Data), ref this.data, value);
        }
    }
}
