/*
 * Persists a reusable CSV import template: its name, a description, parsing options and a list of
 * column definitions linked through an XPO association. AfterConstruction fills the parsing
 * options with conventional defaults when a new template is created, and each persisted setter
 * goes through SetPropertyValue so XPO tracks the change for saving.
 */
using System.Collections.Generic;

using DevExpress.Xpo;

namespace PortfolioManager.DatabaseModel.ImportTransaction
{
    public class CsvDataTemplateObject : ModelObjectBase
    {
        public CsvDataTemplateObject(UnitOfWork unitOfWork) : base(unitOfWork)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();

            // A new template starts with an empty name, and Name has a unique index, so a second
            // template saved with the same empty name would conflict; a real name must be set
            // before committing.
            Name = string.Empty;
            AllowComments = true;
            // The defaults treat lines starting with '#' as comments, expect a header row, and use
            // comma-separated fields with double-quote quoting.
            Comment = '#';
            HasHeaderRecord = true;
            Delimiter = ",";
            Quote = '"';
            IgnoreQuotes = false;
        }

        #region NonPersisted Properties
        [NonPersistent]
        public ModelKey<CsvDataTemplateObject> TypeSafeCsvDataTemplateObjectID => _typeSafeCsvDataTemplateObjectID ?? (_typeSafeCsvDataTemplateObjectID = (ModelKey<CsvDataTemplateObject>)this);
        private ModelKey<CsvDataTemplateObject> _typeSafeCsvDataTemplateObjectID;
        #endregion

        #region Persisted Properties
        /// <summary>
        /// Column definitions are tied to this template through this association name, and the
        /// property on the other side must use the same name.
        /// </summary>
        [Association("CsvDataTemplateObject-CsvDataColumnObjects")]
        [ExplicitLoading]
        public IList<CsvDataColumnObject> CsvDataColumnObjects => GetList<CsvDataColumnObject>(nameof(CsvDataColumnObjects));

        [Indexed(Unique = true)]
        [Size(64)]
        public string Name
        {
            get => _name;
            set => SetPropertyValue(nameof(Name), ref _name, value);
        }
        private string _name;

        [Size(2048)]
        public string Description
        {
            get => _description;
            set => SetPropertyValue(nameof(Description), ref _description, value);
        }
        private string _description;

        public bool AllowComments
        {
            get => _allowComments;
            set => SetPropertyValue(nameof(AllowComments), ref _allowComments, value);
        }
        private bool _allowComments;

        public char Comment
        {
            get => _comment;
            set => SetPropertyValue(nameof(Comment), ref _comment, value);
        }
        private char _comment;

        public bool HasHeaderRecord
        {
            get => _hasHeaderRecord;
            set => SetPropertyValue(nameof(HasHeaderRecord), ref _hasHeaderRecord, value);
        }
        private bool _hasHeaderRecord;

        /// <summary>
        /// Stored in a five-character column, so a delimiter longer than five characters cannot be
        /// persisted.
        /// </summary>
        [Size(5)]
        public string Delimiter
        {
            get => _delimiter;
            set => SetPropertyValue(nameof(Delimiter), ref _delimiter, value);
        }
        private string _delimiter;

        public char Quote
        {
            get => _quote;
            set => SetPropertyValue(nameof(Quote), ref _quote, value);
        }
        private char _quote;

        /// <summary>
        /// Global setting for if quotes should be respected or ignored.
        /// </summary>
        public bool IgnoreQuotes
        {
            get => _ignoreQuotes;
            set => SetPropertyValue(nameof(IgnoreQuotes), ref _ignoreQuotes, value);
        }
        private bool _ignoreQuotes;
        #endregion
    }
}
