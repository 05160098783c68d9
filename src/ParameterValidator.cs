/*
 * Checks a parameter dictionary against the variables the catalog singleton registers for a domain
 * entry. The check stops at the first variable whose name is missing, or whose value is null or
 * not exactly the declared type, logs a warning and returns false. True means every variable
 * matched. An entry absent from the catalog throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using PortfolioManager.Formula.Parameter;

public static class ParameterValidator
{
    public static bool ValidateParameters(DomainEntryBase val, IDictionary<String, object> dict)
    {
        IReadOnlyCollection<VariableEntryBase> ss;
        if (!DomainCatalog.GetInstance().GetDomainVariables().TryGetValue(val, out ss))
        {
            throw new ArgumentException("hash haven't the key." + val);
        }
        else
        {
            FileLabelFormatter log_table = new FileLabelFormatter();
            foreach (var v in ss)
            {
                object o;

                if (!dict.TryGetValue(v.Name, out o))
                {
                    log_table.LogWarning(
                        "found variable name : " + v.Name,
                        StringResolver.GetString(-997495084),
                        StringResolver.GetString(-997494952),
                        41);

                    return false;
                }
                else if (o == null || o.GetType() != v.Type)
                {
                    var msg =
                        String.Format("Expected : {0}. Accepted : {1}. Target Name : {2}",
                            v.Type.Name,
                            o == null ? "null" : o.GetType().Name,
                            v.Name)
                        ;

                    log_table.LogWarning(
                        msg,
                        StringResolver.GetString(-997495084),
                        StringResolver.GetString(-997494952),
                        35);

                    return false;
                }
            }
            return true;
        }
    }
}
