// Stand-in for ILOG.CPLEX.Cplex, the commercial MIP solver that src/ is written against. Each Cplex
// object is one model, built and solved with OR-Tools' linear solver and its SCIP backend. It holds
// only the members that src/ calls, and every value it returns comes from the solve.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Google.OrTools.LinearSolver;
using ILOG.Concert;

namespace ILOG.CPLEX
{
    public class Cplex
    {
        public enum DoubleParam { TiLim, EpGap, WorkMem }

        public enum Status { Optimal, Feasible, Infeasible, Unbounded, InfeasibleOrUnbounded, Unknown, Error }

        static readonly Stopwatch clock = Stopwatch.StartNew();

        readonly Solver solver = Solver.CreateSolver("SCIP");
        readonly List<SolverVar> variables = new List<SolverVar>();
        // WorkMem is kept here with the others, but SCIP through OR-Tools has no working-memory
        // limit, so only TiLim and EpGap reach the solver.
        readonly Dictionary<DoubleParam, double> parameters = new Dictionary<DoubleParam, double>();
        Status status = Status.Unknown;
        double objective_value, best_bound;

        // A bound at or beyond 1e20 (double.MaxValue and double.MinValue included) means none.
        static double Bound(double value)
        {
            if (value >= 1e20) return double.PositiveInfinity;
            if (value <= -1e20) return double.NegativeInfinity;
            return value;
        }

        INumVar Add(Variable var)
        {
            SolverVar v = new SolverVar(var);
            variables.Add(v);
            return v;
        }

        public INumVar NumVar(double lb, double ub, NumVarType type, string name) { return Add(solver.MakeNumVar(Bound(lb), Bound(ub), name)); }

        public INumVar BoolVar(string name) { return Add(solver.MakeBoolVar(name)); }

        public ILinearNumExpr LinearNumExpr() { return new SolverExpr(); }

        public void AddEq(double rhs, ILinearNumExpr expr) { AddRange(rhs, expr, rhs); }

        public void AddEq(ILinearNumExpr expr, double rhs) { AddRange(rhs, expr, rhs); }

        public void AddLe(ILinearNumExpr expr, double rhs) { AddRange(double.NegativeInfinity, expr, rhs); }

        public void AddGe(ILinearNumExpr expr, double rhs) { AddRange(rhs, expr, double.PositiveInfinity); }

        public void AddRange(double lb, ILinearNumExpr expr, double ub)
        {
            Constraint row = solver.MakeConstraint(Bound(lb), Bound(ub));
            foreach (KeyValuePair<Variable, double> term in ((SolverExpr)expr).Terms)
            {
                row.SetCoefficient(term.Key, row.GetCoefficient(term.Key) + term.Value);
            }
        }

        public void AddMaximize(ILinearNumExpr expr, string name)
        {
            Objective objective = solver.Objective();
            foreach (KeyValuePair<Variable, double> term in ((SolverExpr)expr).Terms)
            {
                objective.SetCoefficient(term.Key, objective.GetCoefficient(term.Key) + term.Value);
            }
            objective.SetMaximization();
        }

        public void SetParam(DoubleParam param, double value) { parameters[param] = value; }

        // The values are handed to the solver as a starting solution (hint).
        public void AddMIPStart(INumVar[] vars, double[] values)
        {
            solver.SetHint(vars.Select(v => ((SolverVar)v).Var).ToArray(), values);
        }

        public bool Solve()
        {
            // Without a reset, SCIP's clock would go on from an earlier solve of this model, and a
            // retry would not get its full time limit. Hints and the parameters below are kept.
            solver.Reset();
            MPSolverParameters solver_parameters = new MPSolverParameters();
            if (parameters.ContainsKey(DoubleParam.EpGap))
            {
                solver_parameters.SetDoubleParam(MPSolverParameters.DoubleParam.RELATIVE_MIP_GAP, parameters[DoubleParam.EpGap]);
            }
            if (parameters.ContainsKey(DoubleParam.TiLim))
            {
                solver.SetTimeLimit((long)(parameters[DoubleParam.TiLim] * 1000));
            }

            Solver.ResultStatus result = solver.Solve(solver_parameters);
            switch (result)
            {
                case Solver.ResultStatus.OPTIMAL: status = Status.Optimal; break;
                case Solver.ResultStatus.FEASIBLE: status = Status.Feasible; break;
                case Solver.ResultStatus.INFEASIBLE: status = Status.Infeasible; break;
                case Solver.ResultStatus.UNBOUNDED: status = Status.Unbounded; break;
                // SCIP stopped at the time limit before it found an incumbent.
                case Solver.ResultStatus.NOT_SOLVED: status = Status.Unknown; break;
                default: status = Status.Error; break;
            }
            if (status != Status.Optimal && status != Status.Feasible) return false;

            foreach (SolverVar v in variables) v.Value = v.Var.SolutionValue();
            objective_value = solver.Objective().Value();
            best_bound = solver.Objective().BestBound();
            return true;
        }

        public Status GetStatus() { return status; }

        public double GetValue(INumVar var)
        {
            if (status != Status.Optimal && status != Status.Feasible)
            {
                throw new InvalidOperationException("No solution exists: the last solve ended " + status);
            }
            return ((SolverVar)var).Value;
        }

        public double[] GetValues(INumVar[] vars) { return vars.Select(GetValue).ToArray(); }

        public double GetObjValue() { return objective_value; }

        public double BestObjValue { get { return best_bound; } }

        public double MIPRelativeGap { get { return Math.Abs(best_bound - objective_value) / (1e-10 + Math.Abs(objective_value)); } }

        // Seconds on a clock that only grows.
        public double CplexTime { get { return clock.Elapsed.TotalSeconds; } }

        public void ExportModel(string path) { File.WriteAllText(path, solver.ExportModelAsLpFormat(false)); }

        public void WriteSolution(string path)
        {
            File.WriteAllLines(path, variables.Select(v => v.Var.Name() + " " + v.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        class SolverVar : INumVar
        {
            public readonly Variable Var;
            public double Value;

            public SolverVar(Variable var) { Var = var; }
        }

        class SolverExpr : ILinearNumExpr
        {
            public readonly List<KeyValuePair<Variable, double>> Terms = new List<KeyValuePair<Variable, double>>();

            public void AddTerm(double coef, INumVar var) { Terms.Add(new KeyValuePair<Variable, double>(((SolverVar)var).Var, coef)); }
        }
    }
}
