/*
 * Exposes a .NET delegate as a callable formula function. Invoke maps the formula arguments onto
 * the delegate's reflected parameters, converting each one through the engine's converter unless
 * the parameter is FormulaValue itself. It fills fixed parameters the caller left out with
 * defaults, gathers surplus arguments into a params array when the delegate declares one, and
 * wraps the delegate's return value back into a FormulaValue. Conversion failures surface as the
 * engine's type error.
 */
using System;
using System.Reflection;

internal sealed class DelegateFunction : ArgumentFunction
{
    private readonly Delegate Function;

    public DelegateFunction(FormulaEngine engine, Delegate function)
        : base(engine, null, null, false)
    {
        this.Function = function;
        // The prototype comes from the engine's function constructor, so the engine must already
        // provide one when this object is constructed.
        this.SetPrototype(engine.GetFunctionConstructor().GetPrototypeObject());
    }

    public override FormulaValue Invoke(FormulaValue target, FormulaValue[] parameters)
    {
        ParameterInfo[] parameterInfos = this.Function.Method.GetParameters();
        Func<ParameterInfo, bool> isParamArray = parameterInfo => Attribute.IsDefined(parameterInfo, typeof(ParamArrayAttribute));
        bool hasParamArrayAttribute = System.Linq.Enumerable.Any(parameterInfos, isParamArray);
        int parametersLength = parameterInfos.Length;
        // A params parameter is treated as the last one and excluded from the fixed count; e.g.
        // (string s, params int[] xs) gives parametersLength 2 and requiredParametersLength 1.
        int requiredParametersLength = hasParamArrayAttribute ? parametersLength - 1 : parametersLength;
        int actualParametersLength = parameters.Length;
        // Fixed parameters are filled from the supplied arguments only up to this bound; without a
        // params parameter, any surplus arguments are dropped.
        int minParametersLength = Math.Min(actualParametersLength, requiredParametersLength);
        object[] edgeParameters = new object[parametersLength];
        for (int i = 0; i < minParametersLength; i++)
        {
            ParameterInfo p = parameterInfos[i];
            Type pType = p.ParameterType;
            if (pType == typeof(FormulaValue))
            {
                edgeParameters[i] = ArrayExtensions.GetAt(parameters, i);
            }
            else
            {
                try
                {
                    edgeParameters[i] = this.GetEngine().GetConverter().Convert(
                        ArrayExtensions.GetAt(parameters, i).GetValue(),
                        pType,
                        System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException)
                {
                    string exceptionMessage = string.Format(
                        StringResolver.GetString(-997459597),
                        p.Name,
                        pType.Name);
                    // Only InvalidCastException is translated into the engine's type error; any
                    // other exception from the converter propagates unchanged.
                    throw new ValidationFailedException(this.GetEngine().GetTypeError(), exceptionMessage);
                }
            }
        }

        // Fixed parameters the caller did not supply get default(T) for value types (e.g. 0 for
        // int) and null for reference types, so DynamicInvoke receives a full argument array.
        for (int i = minParametersLength; i < requiredParametersLength; i++)
        {
            if (parameterInfos[i].ParameterType.IsValueType)
            {
                edgeParameters[i] = Activator.CreateInstance(parameterInfos[i].ParameterType);
            }
            else
            {
                edgeParameters[i] = null;
            }
        }

        if (hasParamArrayAttribute)
        {
            int paramsArrayIndex = parametersLength - 1;
            // The params array is sized from the surplus: for (string s, params int[] xs) called
            // with four arguments this is 4 - 1 = 3, filled from parameters[1..3]; with zero
            // arguments it is Max(0, -1) = 0.
            object[] paramsArrayExpressions = new object[Math.Max(0, actualParametersLength - requiredParametersLength)];
            ParameterInfo paramsParameterInfo = parameterInfos[paramsArrayIndex];
            Type paramsArrayType = paramsParameterInfo.ParameterType.GetElementType();
            try
            {
                // paramsArrayIndex equals requiredParametersLength here, so this loop picks up
                // exactly where the fixed-parameter loop stopped.
                for (int i = paramsArrayIndex; i < actualParametersLength; i++)
                {
                    int position = i - paramsArrayIndex;
                    if (paramsArrayType == typeof(FormulaValue))
                    {
                        paramsArrayExpressions[position] = ArrayExtensions.GetAt(parameters, i);
                    }
                    else
                    {
                        paramsArrayExpressions[position] = this.GetEngine().GetConverter().Convert(
                            ArrayExtensions.GetAt(parameters, i).GetValue(),
                            paramsArrayType,
                            System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (InvalidCastException)
            {
                string exceptionMessage = string.Format(
                    StringResolver.GetString(-997459597),
                    paramsParameterInfo.Name,
                    paramsArrayType.Name);
                throw new ValidationFailedException(this.GetEngine().GetTypeError(), exceptionMessage);
            }

            // The collected array occupies the single last slot of the delegate's argument list.
            edgeParameters[paramsArrayIndex] = paramsArrayExpressions;
        }

        // Whatever the delegate returns, including null for a void method, is handed to
        // FormulaValue.Create with the engine; exceptions thrown inside the delegate arrive
        // wrapped in TargetInvocationException by DynamicInvoke.
        return FormulaValue.Create(this.GetEngine(), this.Function.DynamicInvoke(edgeParameters));
    }
}
