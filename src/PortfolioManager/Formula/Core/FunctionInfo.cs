using System;
using System.Collections.Generic;
using PortfolioManager.BusinessModel;

namespace PortfolioManager.Formula.Core
{
    /// <summary>
    /// A formula function found by FunctionRegistry: its name, description, result and argument
    /// types, argument names, and the factory binding it to a business model state.
    /// </summary>
    public sealed class FunctionInfo
    {
        private readonly Func<IBusinessModelState, Delegate> factory;

        public FunctionInfo(string name, string description, Type returnType, List<Type> parameterTypes, string[] parameterNames, Func<IBusinessModelState, Delegate> factory)
        {
            Name = name;
            Description = description;
            ReturnType = returnType;
            ParameterTypes = parameterTypes;
            ParameterNames = parameterNames;
            this.factory = factory;
        }

        public string Name { get; }

        public string Description { get; }

        public Type ReturnType { get; }

        public List<Type> ParameterTypes { get; }

        public string[] ParameterNames { get; }

        /// <summary>The function's Evaluate bound to the given state, for registering on an engine.</summary>
        public Delegate CreateFunction(IBusinessModelState state) => factory(state);
    }
}
