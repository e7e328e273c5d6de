// Stand-in for ILOG.Concert, the modelling interfaces of the commercial MIP solver's .NET API that
// src/ is written against. It holds only what src/ calls; the models are solved with OR-Tools'
// SCIP through the Cplex class beside it.
namespace ILOG.Concert
{
    public enum NumVarType { Float }

    public interface INumVar { }

    public interface ILinearNumExpr
    {
        void AddTerm(double coef, INumVar var);
    }
}
