/*
 * Collects failures grouped under category strings in an observable multi-value dictionary and
 * exposes them read-only. HasErrors and ErrorMessage are recomputed on each read, and links set up
 * at construction raise their change notifications when the dictionary's count, keys or values
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using PortfolioManager.Collection;
using PortfolioManager.Util.Binding;

namespace PortfolioManager.Util
{
    public class Errors : SimpleBindableObject, IReadOnlyErrors
    {

        private readonly ObservableMultiValueDictionary<string, Failure> _errors;

        public Errors()
            : this(new ObservableMultiValueDictionary<string, Failure>())
        {
        }

        /// <summary>
        /// Both the public constructor and Merge go through here, so every instance has its
        /// notification links wired to the dictionary it wraps.
        /// </summary>
        private Errors(ObservableMultiValueDictionary<string, Failure> errors)
        {
            _errors = errors;

            SetupLinks();
        }

        public bool HasErrors => ErrorsByCategory.Count > 0;

        public IReadOnlyDictionary<string, NotifyingReadOnlyCollection<Failure>> ErrorsByCategory => _errors;

        public string ErrorMessage => ErrorReportBuilder.FormatErrorsByKey(_errors);

        private void SetupLinks()
        {
            GetPropertyChangedLinks().WatchShallow(_errors, o => o.Count, () => HasErrors);
            GetPropertyChangedLinks().WatchShallow(_errors, o => o.Values, () => ErrorMessage);
            // Keys are watched as well as values because the message is formatted per key, so
            // adding or removing a category changes it.
            GetPropertyChangedLinks().WatchShallow(_errors, o => o.Keys, () => ErrorMessage);
        }

        public void AddError(string category, Failure error)
        {
            _errors.Add(category, error);
        }

        public void AddErrors(IReadOnlyErrors errors)
        {
            _errors.AddRange(errors.ErrorsByCategory);
        }

        public void Clear()
        {
            _errors.Clear();
        }


        public static Errors Merge(params IReadOnlyErrors[] errorsArray)
        {
            return new Errors(ObservableMultiValueDictionary<string, Failure>.Compose(errorsArray.Select(a => a.ErrorsByCategory).ToArray()));
        }
    }
}
