using System;
using Xunit;

namespace PortfolioManager.Tests
{
    /// <summary>
    /// The formula engine: formula text in, value out, through FormulaEngine.Evaluate/GetResult as
    /// FormulaRunner and RequestHelper drive it; then the rules it rests on.
    /// </summary>
    public class FormulaTests
    {
        public sealed class TradeInput
        {
            public decimal Price { get; set; }
            public int Quantity { get; set; }
            public string Symbol { get; set; }

            public decimal Commission(decimal rate, decimal minimum) => Math.Max(Price * Quantity * rate, minimum);

            public override string ToString() => Quantity + " at " + Price;
        }

        private static FormulaValue Run(string code, Action<FormulaEngine> setup = null, Action<FormulaEngineOptions> options = null)
        {
            var engine = new FormulaEngine(options);
            setup?.Invoke(engine);
            return engine.Evaluate(code).GetResult();
        }

        private static object Value(string code) => Run(code).ToObject();

        [Fact]
        public void ExpenseFormulaReadsTradeParametersAndKeepsDecimalMoney()
        {
            // A brokerage formula: 0.1% of the trade value, at least the minimum; the parameters
            // arrive as variables, as FormulaRunner adds them.
            const string formula = "var value = price * quantity; var fee = value * 0.001; if (fee < minimum) fee = minimum; fee";
            Func<int, Action<FormulaEngine>> setup = quantity => e =>
            {
                e.AddTemporaryVariable("price", 25.50m);
                e.AddTemporaryVariable("quantity", quantity);
                e.AddTemporaryVariable("minimum", 9.95m);
            };
            Assert.Equal(25.5m, Run(formula, setup(1000)).GetDecimal());
            Assert.Equal(9.95m, Run(formula, setup(100)).GetDecimal());
        }

        [Fact]
        public void DotNetObjectsAreCalledThroughTheirMethods()
        {
            // Methods match with a lower-case first letter too; arguments are converted to the
            // parameter types. (Reading a .NET property stops in PropertyAccessor2 at a hidden
            // string.)
            var trade = new TradeInput { Price = 25.50m, Quantity = 100 };
            Action<FormulaEngine> setup = e => e.AddTemporaryVariable("trade", trade);
            Assert.Equal(12.75m, Run("trade.commission(0.005, 1)", setup).GetDecimal());
            Assert.Equal(20m, Run("trade.Commission(0.001, 20)", setup).GetDecimal());
            // A wrapped object stands for its own text; an enum value for its number.
            Assert.Equal("Trade: 100 at 25.50", Run("'Trade: ' + trade", setup).GetText());
            Assert.True(Run("day == 5", e => e.AddTemporaryVariable("day", DayOfWeek.Friday)).GetBoolean());
        }

        [Fact]
        public void RequestHelperQueriesTypedResultsAndReportsFailures()
        {
            // RequestHelper is how FormulaRunner and the CSV import preprocessors run formula text.
            var engine = new FormulaEngine();
            engine.AddTemporaryVariable("price", 12.5m);
            var money = RequestHelper.QueryDecimal(engine, "price * 4");
            Assert.Equal(ResultState.Success, money.GetKind());
            Assert.Equal(50m, money.Value);
            // A double result is turned into a decimal.
            Assert.Equal(0.75m, RequestHelper.QueryDecimal(engine, "3 / 4").Value);
            Assert.Equal("x-12.5", RequestHelper.QueryString(engine, "'x-' + price").Value);

            // A syntax error or a runaway formula is a Failure carrying the exception, not a throw.
            var syntax = RequestHelper.Execute(engine, "price *");
            Assert.Equal(ResultState.Failure, syntax.GetKind());
            Assert.IsType<ParseException>(syntax.GetError().Exception);
            var limited = new FormulaEngine(o => o.MaxNumberOfStatementIterations = 50);
            Assert.IsType<FormulaLimitException>(RequestHelper.Execute(limited, "for (;;) {}").GetError().Exception);
        }

        [Fact]
        public void VariablesAndFunctionsRegisteredOnTheEngine()
        {
            var engine = new FormulaEngine();
            engine.AddFunction("twice", new Func<double, double>(x => x * 2));
            engine.AddTemporaryVariable("n", 21);
            Assert.Equal(42d, engine.Evaluate("twice(n)").GetResult().GetDouble());
            // A removed variable is unknown to the next run.
            engine.RemoveTemporaryVariable("n");
            Assert.Equal("undefined", engine.Evaluate("typeof n").GetResult().GetText());
        }

        [Theory]
        [InlineData("2 + 3 * 4", 14d)]
        [InlineData("(2 + 3) * 4", 20d)]
        [InlineData("10 - 4 - 3", 3d)]
        [InlineData("-2 * 3 + 10 % 4", -4d)]
        [InlineData("2 * 3 > 5 ? 1 : 0", 1d)]
        [InlineData("1 << 4 | 1", 17d)]
        [InlineData("'3' * '4'", 12d)]
        [InlineData("var a = 5; a += 2; a *= 3; a", 21d)]
        [InlineData("var i = 1; var j = i++ + ++i; j * 10 + i", 43d)]
        [InlineData("var a, b; a = b = 3; a + b", 6d)]
        [InlineData("1 - -1 + -(-3) + !!1", 6d)]
        [InlineData("var x = 0 ? 1 : 0 ? 2 : 3; x", 3d)]
        [InlineData("var a = 1, b = 1\n++b\na + b", 3d)]
        [InlineData("var o = { k: 1 }; o['k'] += 4; o.k", 5d)]
        public void OperatorsFollowPrecedenceAndAssociativity(string code, double expected)
        {
            Assert.Equal(expected, Value(code));
        }

        [Theory]
        [InlineData("1 + '2'", "12")]
        [InlineData("'a' + 1 + 2", "a12")]
        [InlineData("1 + 2 + 'a'", "3a")]
        [InlineData("0 || 'x'", "x")]
        [InlineData("typeof 1.5m", "number")]
        [InlineData("function f() {} typeof 'a' + typeof null + typeof f", "stringobjectfunction")]
        public void StringsConcatenateAndTypesAreNamed(string code, string expected)
        {
            Assert.Equal(expected, Value(code));
        }

        [Theory]
        [InlineData("1 == '1'", true)]
        [InlineData("1 === '1'", false)]
        [InlineData("null == void 0", true)]
        [InlineData("null === void 0", false)]
        [InlineData("0.5 == 0.5m", true)]
        [InlineData("'a' < 'b' && 2 >= 2 && !(3 <= 2)", true)]
        [InlineData("var n = 0; false && n++; true || n++; n == 0", true)]
        [InlineData("'x' in { x: 1 }", true)]
        [InlineData("var o = { a: 1 }; delete o.a; 'a' in o", false)]
        public void ComparisonsAndLogicalOperators(string code, bool expected)
        {
            Assert.Equal(expected, Value(code));
        }

        [Fact]
        public void DecimalWinsOverDoubleAndDivisionByZeroFollowsTheKind()
        {
            Assert.Equal(0.3m, Run("0.1m + 0.2").GetDecimal());
            Assert.Equal(-2.5m, Run("-(5m / 2)").GetDecimal());
            Assert.Equal(double.PositiveInfinity, Value("5 / 0"));
            Assert.Equal(double.NegativeInfinity, Value("5 / -0"));
            Assert.True(double.IsNaN((double)Value("0 / 0")));
            // Decimal division by zero is not a number rule: the .NET exception leaves the engine.
            Assert.Throws<DivideByZeroException>(() => Run("1m / 0"));
        }

        [Theory]
        [InlineData("var s = 0; for (var i = 1; i <= 10; i++) { if (i % 2) continue; s += i; } s", 30d)]
        [InlineData("var i = 0; while (true) { if (++i == 7) break; } i", 7d)]
        [InlineData("var i = 10; do { i++; } while (i < 5); i", 11d)]
        [InlineData("var r = 0; outer: for (var i = 0; i < 5; i++) { for (var j = 0; j < 5; j++) { if (j == 2) continue outer; if (i == 3) break outer; r++; } } r", 6d)]
        [InlineData("var r = 0; switch (2) { case 1: r += 1; case 2: r += 2; case 3: r += 3; break; default: r += 100; } r", 5d)]
        [InlineData("var r = 0; switch ('z') { case 'a': r = 1; break; default: r = 9; } r", 9d)]
        [InlineData("var s = 0; var o = { a: 1, b: 2, c: 3 }; for (var k in o) { s += o[k]; } s", 6d)]
        [InlineData("[10, 20, 30][1]", 20d)]
        [InlineData("var o = { a: 1 }; with (o) { a = 5; } o.a", 5d)]
        [InlineData("if (1 > 2) 1; else if (2 > 1) 2; else 3", 2d)]
        public void StatementsAndLoops(string code, double expected)
        {
            Assert.Equal(expected, Value(code));
        }

        [Theory]
        [InlineData("var r; try { throw 5; } catch (e) { r = e * 2; } r", 10d)]
        [InlineData("var r = 0; try { r = 1; } finally { r += 10; } r", 11d)]
        [InlineData("function f() { return\n5; } typeof f() == 'undefined' ? 1 : 0", 1d)]
        [InlineData("var r; try { missing(); } catch (e) { r = 3; } r", 3d)]
        [InlineData("function f() { try { return 1; } finally { r = 2; } } var r = 0; f() + r", 3d)]
        public void ThrownValuesAndErrorsAreCaught(string code, double expected)
        {
            Assert.Equal(expected, Value(code));
        }

        [Theory]
        [InlineData("var r = f(4); function f(n) { return n <= 1 ? 1 : n * f(n - 1); } r", 24d)]
        [InlineData("function counter() { var c = 0; return function next() { return ++c; }; } var next = counter(); next(); next(); next()", 3d)]
        [InlineData("function f(a, b) { return typeof b == 'undefined' ? a : a + b; } f(1) + f(1, 2)", 4d)]
        [InlineData("var x = 1; function f() { var x = 2; return x; } f() * 10 + x", 21d)]
        [InlineData("function f() { y = 5; } f(); y", 5d)]
        [InlineData("var o = { v: 3, get: function get() { return this.v; } }; o.get()", 3d)]
        public void FunctionsHoistRecurseAndKeepTheirScopes(string code, double expected)
        {
            Assert.Equal(expected, Value(code));
        }

        [Fact]
        public void FunctionLocalsDoNotLeakAndUnknownNamesFail()
        {
            Assert.Equal("undefined", Value("function f() { var local = 1; } f(); typeof local"));
            Assert.Equal("caught", Value("try { notDefined + 1; } catch (e) { 'caught' }"));
            Assert.Equal("caught", Value("try { var o = 1; o(); } catch (e) { 'caught' }"));
        }

        [Theory]
        [InlineData("1 +", 1)]
        [InlineData("var = 3", 1)]
        [InlineData("x = 1;\ny = (2 + ;", 2)]
        [InlineData("'abc", 1)]
        [InlineData("a\n\n+ #", 3)]
        [InlineData("if (x { }", 1)]
        [InlineData("1 = 2", 1)]
        public void SyntaxErrorsAreReportedWithTheirLine(string code, int line)
        {
            var error = Assert.Throws<ParseException>(() => Run(code));
            Assert.Equal(line, error.Line);
        }

        [Fact]
        public void StatementAndRecursionLimitsStopRunawayFormulas()
        {
            Assert.Throws<FormulaLimitException>(() => Run("while (true) { }", null, o => o.MaxNumberOfStatementIterations = 100));
            Assert.Throws<FormulaLimitException>(() => Run("function f(n) { return f(n + 1); } f(0)", null, o => o.MaxRecursionDepth = 20));
            Assert.Equal(190d, Run("function f(n) { return n == 0 ? 0 : n + f(n - 1); } f(19)", null, o => o.MaxRecursionDepth = 20).GetDouble());
        }
    }

    // The parameter side of FormulaRunner.ApplyAlertFormula. (Building a FormulaRunner stops at a
    // hidden string: FunctionRegistry's type initializer reads FormulaRegistration's rules.)
    public class FormulaParameterTests
    {
        private static DevExpress.Xpo.UnitOfWork NewUnitOfWork()
        {
            DevExpress.Xpo.XpoDefault.DataLayer = new DevExpress.Xpo.SimpleDataLayer(DevExpress.Xpo.XpoDefault.GetConnectionProvider(
                "formula-" + Guid.NewGuid(), DevExpress.Xpo.DB.AutoCreateOption.DatabaseAndSchema));
            return new DevExpress.Xpo.UnitOfWork();
        }

        [Fact]
        public void AlertParametersTakeTheUsersSavedValueOfTheirFormulaElseTheDefault()
        {
            var unitOfWork = NewUnitOfWork();
            var user = new PortfolioManager.DatabaseModel.UserObject(unitOfWork) { Name = "Owner" };
            var other = new PortfolioManager.DatabaseModel.UserObject(unitOfWork) { Name = "Other" };
            var alert = new PortfolioManager.DatabaseModel.AlertObject(unitOfWork);
            var days = new PortfolioManager.DatabaseModel.Formula.IntegerParameterObject(unitOfWork) { Name = "days", DefaultValue = 5 };
            new PortfolioManager.DatabaseModel.Formula.IntegerSavedValueObject(unitOfWork)
            {
                UserObject = user, IntegerParameterObject = days, ConditionFormulaAlertObject = alert,
                SavedValueOwnerType = PortfolioManager.DatabaseModel.Formula.SavedValueOwnerType.ConditionFormulaAlert, Value = 20
            };
            new PortfolioManager.DatabaseModel.Formula.IntegerSavedValueObject(unitOfWork)
            {
                UserObject = other, IntegerParameterObject = days, MessageFormulaAlertObject = alert,
                SavedValueOwnerType = PortfolioManager.DatabaseModel.Formula.SavedValueOwnerType.MessageFormulaAlert, Value = 7
            };

            Assert.Equal(20, AlertFormulaResolver.ResolveIntegerFromAlert(user, days, alert, ValidationIssueKind.Condition));
            // The message formula has a saved value only for another user: the default is taken.
            Assert.Equal(5, AlertFormulaResolver.ResolveIntegerFromAlert(user, days, alert, ValidationIssueKind.Message));
            Assert.Equal(7, AlertFormulaResolver.ResolveIntegerFromAlert(other, days, alert, ValidationIssueKind.Message));
        }

        // Opening the alert adds the user's saved value for a trade group parameter with no group
        // chosen yet: the formula is given the parameter's default until one is.
        [Fact]
        public void NewSavedTradeGroupReadsAsTheDefaultUntilAGroupIsChosen()
        {
            var unitOfWork = NewUnitOfWork();
            var user = new PortfolioManager.DatabaseModel.UserObject(unitOfWork) { Name = "Owner" };
            var alert = new PortfolioManager.DatabaseModel.AlertObject(unitOfWork);
            var group = new PortfolioManager.DatabaseModel.Formula.TradeGroupParameterObject(unitOfWork) { Name = "group" };

            PortfolioManager.DatabaseModel.Formula.SavedValueObject saved;
            Assert.False(AlertFormulaResolver.ResolveAnyFromAlert(user, group, alert, ValidationIssueKind.Condition, out saved));
            Assert.Equal(group.DefaultValue, AlertFormulaResolver.ResolveTradeGroupFromAlert(user, group, alert, ValidationIssueKind.Condition));
            var chosen = new PortfolioManager.DatabaseModel.TradeGroupObject(unitOfWork) { Name = "Income" };
            ((PortfolioManager.DatabaseModel.Formula.TradeGroupSavedValueObject)saved).Value = chosen;
            Assert.Equal(chosen.TypeSafeTradeGroupObjectID, AlertFormulaResolver.ResolveTradeGroupFromAlert(user, group, alert, ValidationIssueKind.Condition));
        }
    }
}
