/*
 * Converts parsed expression trees into runtime signal objects, stored in simulation.signals under
 * each expression's id, and turns finish and display directives into entries in
 * simulation.directives. setupExpression dispatches on the expression kind. The binary, ternary
 * and display cases go to helpers, which call setupExpression on every child before building the
 * parent, so each parent can fetch its children's signals from the table. Identifier leaves create
 * nothing; their parents map them through SimulationSetup.getRefId to the named entity's id, so
 * those entity signals have to be in the table before this code runs. The owning graph id sfgid is
 * passed down to directives and assignments, and an expression kind not handled here throws
 * NotImplementedException.
 */
using System;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Simulator.Reference.Setup
{
	using Datapath=Peltatro.Gezel.Model.Datapath;

	/// <summary>
	/// The only state the methods share is the Simulation passed in; expression ids are cast to
	/// Symid and used as keys into its signals, directives and lookupTables tables.
	/// </summary>
	internal static class ExpressionSetup
	{
		/// <summary>
		/// Entry point for expressions outside any signal flow graph; they are set up with
		/// Symid.NOSYMBOL as their owner.
		/// </summary>
		internal static void setupExpression(Simulation sim, Expression expr, Peltatro.Gezel.Simulator.Reference.Datapath rtdp, Datapath datapath)
		{
			setupExpression(sim, expr, Symid.NOSYMBOL, rtdp, datapath);
		}

		/// <summary>
		/// Builds runtime signals bottom-up: each child is set up before its parent, so the parent
		/// can look up the child's signal by id.
		/// </summary>
		internal static void setupExpression(Simulation simulation, Expression expression, Symid sfgid, Peltatro.Gezel.Simulator.Reference.Datapath rtdp, Datapath datapath)
		{
			// This case is chosen by runtime type rather than by ExpressionType, so every binary
			// kind reaches one helper, which then picks the operator from ExpressionType.
			if(expression is BinaryExpression)
			{
				setupBinaryExpression(simulation, (expression as BinaryExpression), sfgid, rtdp, datapath);
			}
			else
				if(expression.ExpressionType == ExpressionType.Constant)
				{
					// A constant has no children to set up, so its signal is built directly from
					// the leaf's Value and stored under the constant's own id.
					simulation.signals[(Symid) expression.Id] = new ConstantSignal(
						(Symid) expression.Id, (expression as LeafExpression).Value
						);
				}
				else
					if(expression.ExpressionType == ExpressionType.Identifier)
					{
						// A plain identifier gets no signal of its own; parents resolve it through
						// getRefId to the signal of the named entity.
						return;
					}
					else
						if(expression.ExpressionType == ExpressionType.FinishDirective)
						{
							// directive
							DirectiveExpression dirExpr = expression as DirectiveExpression;
							// Unlike the display directive, finish is built from the simulation,
							// its own id, the owning sfgid and the runtime datapath, and takes no
							// arguments here.
							FinishDirective dir = new FinishDirective(simulation, 
								(Symid) dirExpr.Id, sfgid, rtdp);
							simulation.directives[(Symid) dirExpr.Id] = dir;
						}
						else
							if(expression.ExpressionType == ExpressionType.DisplayDirective)
							{
								// sfgid is passed by ref, but the helper only reads it.
								setupDisplayDirective(simulation, expression, ref sfgid, rtdp, datapath);
							}
							else
							if(expression.ExpressionType == ExpressionType.Index)
							{

								IndexExpression lookupExpr = expression as IndexExpression;
								// The index is built first; if it is an identifier, this call
								// returns at once and nothing is added.
								setupExpression(simulation, lookupExpr.IndexExpr, sfgid,
									rtdp, datapath);

								// An identifier index refers to the entity's signal, while any
								// other index refers to the signal just built for that
								// subexpression.
								int indexRefId = 
									(lookupExpr.IndexExpr.ExpressionType == ExpressionType.Identifier) ?
										SimulationSetup.getRefId(datapath, lookupExpr.IndexExpr as LeafExpression) : 
										lookupExpr.IndexExpr.Id;

								// The table name always goes through getRefId, so the lookup table
								// must be registered in lookupTables under that entity id or this
								// indexer lookup fails.
								int lookupTableId = SimulationSetup.getRefId(datapath, lookupExpr.Identifier as LeafExpression);

								// For example, t[i] with expression id 40, where i resolves to 12
								// and t to 7, stores LookupSignal(40, signals[12],
								// lookupTables[7]) under 40.
								simulation.signals[(Symid) expression.Id] = new LookupSignal((Symid) expression.Id,
									simulation.signals[(Symid) indexRefId], simulation.lookupTables[(Symid) lookupTableId]);
							}
							else
								if(expression.ExpressionType == ExpressionType.Ternary)
								{
									setupTernaryExpression(simulation, expression, ref sfgid, rtdp, datapath);
								}
								else
									if(expression.ExpressionType == ExpressionType.UnarySub)
									{
										UnaryExpression uExpr = expression as UnaryExpression;
										// Builds the child first, so its signal exists when
										// NegSignal is created two steps later.
										setupExpression(simulation, uExpr.Child, sfgid, rtdp, datapath);
										// Same id rule as for binary operands: an identifier child
										// maps to its entity's signal, and any other child maps to
										// the signal just stored under the child's own id.
										int cId = (uExpr.Child.ExpressionType == ExpressionType.Identifier) ?
											SimulationSetup.getRefId(datapath, uExpr.Child as LeafExpression) : 
											uExpr.Child.Id;
										simulation.signals[(Symid) expression.Id] = new NegSignal((Symid) expression.Id,
											simulation.signals[(Symid) cId]);
									}
									else
										if(expression.ExpressionType == ExpressionType.Not)
										{
											UnaryExpression uExpr = expression as UnaryExpression;
											// Same order as the negation case: child first, then
											// the id lookup, then the wrapping signal.
											setupExpression(simulation, uExpr.Child, sfgid, rtdp, datapath);
											int cId = (uExpr.Child.ExpressionType == ExpressionType.Identifier) ?
												SimulationSetup.getRefId(datapath, uExpr.Child as LeafExpression) : 
												uExpr.Child.Id;
											simulation.signals[(Symid) expression.Id] = new NotSignal((Symid) expression.Id,
												simulation.signals[(Symid) cId]);
										}
											
											
										else if(expression.ExpressionType == ExpressionType.Cast)
										{
											CastExpression cExpr = expression as CastExpression;
											setupExpression(simulation, cExpr.Child, sfgid, rtdp, datapath);
											int cId = (cExpr.Child.ExpressionType == ExpressionType.Identifier) ?
												SimulationSetup.getRefId(datapath, cExpr.Child as LeafExpression) : 
												cExpr.Child.Id;
											// The target width and signedness come from the cast
											// expression, with the signed flag passed as 1 or 0;
											// the child signal is wrapped rather than copied.
											simulation.signals[(Symid) expression.Id] = new CastSignal((Symid) expression.Id,
												cExpr.Width, (cExpr.Signed) ? 1 : 0, simulation.signals[(Symid) cId]);
										}

										else if(expression.ExpressionType == ExpressionType.Range)
										{
											RangeExpression rExpr = expression as RangeExpression;
											setupExpression(simulation, rExpr.Child, sfgid, rtdp, datapath);
											int cId = (rExpr.Child.ExpressionType == ExpressionType.Identifier) ?
												SimulationSetup.getRefId(datapath, rExpr.Child as LeafExpression) : 
												rExpr.Child.Id;
											// The range becomes a proxy over the child's signal,
											// with the From and To bounds cast to int.
											simulation.signals[(Symid) expression.Id] = new ProxySignal((Symid) expression.Id,
												simulation.signals[(Symid) cId], (int) rExpr.From, (int) rExpr.To);
										}
										else
											throw new NotImplementedException();
		}

		/// <summary>
		/// Condition and both branches are all set up before the ternary signal is built, since it
		/// needs all three signals to exist.
		/// </summary>
		private static void setupTernaryExpression(Simulation sim, Expression expr, ref Symid sfgid, Peltatro.Gezel.Simulator.Reference.Datapath rtdp, Datapath datapath)
		{
			TernaryExpression tExpr = expr as TernaryExpression;
			// All three operands are set up before any id is resolved, because the lookups below
			// index sim.signals directly.
			setupExpression(sim, tExpr.Condition, sfgid, rtdp, datapath);
			setupExpression(sim, tExpr.LeftChild, sfgid, rtdp, datapath);
			setupExpression(sim, tExpr.RightChild, sfgid, rtdp, datapath);

			int conditionId = (tExpr.Condition.ExpressionType == ExpressionType.Identifier) ?
				SimulationSetup.getRefId(datapath, tExpr.Condition as LeafExpression) : 
				tExpr.Condition.Id;

			int leftChildId = (tExpr.LeftChild.ExpressionType == ExpressionType.Identifier) ?
				SimulationSetup.getRefId(datapath, tExpr.LeftChild as LeafExpression) : 
				tExpr.LeftChild.Id;

			int rightChildId = (tExpr.RightChild.ExpressionType == ExpressionType.Identifier) ?
				SimulationSetup.getRefId(datapath, tExpr.RightChild as LeafExpression) : 
				tExpr.RightChild.Id;

			TernarySignal tSignal =
				new TernarySignal((Symid) tExpr.Id,
				sim.signals[(Symid) conditionId],
				sim.signals[(Symid) leftChildId],
				sim.signals[(Symid) rightChildId]);

			// Stored under the ternary's own id, which is the id a parent uses when this ternary
			// is a non-identifier child.
			sim.signals[(Symid) tExpr.Id] = tSignal;
		}

		/// <summary>
		/// Arguments are processed in order; a hex, bin or dec argument changes the base for the
		/// whole directive, so the last one given wins.
		/// </summary>
		private static void setupDisplayDirective(Simulation sim, Expression expr, ref Symid sfgid, Peltatro.Gezel.Simulator.Reference.Datapath rtdp, Datapath datapath)
		{
			DirectiveExpression dirExpr = expr as DirectiveExpression;
			// The directive is registered before its arguments are read; the same object is then
			// filled in by the loop, so the table entry ends up complete.
			DisplayDirective dir = new DisplayDirective((Symid) expr.Id, sfgid, rtdp);
			sim.directives[(Symid) dirExpr.Id] = dir;
			// Arguments are handled strictly in source order, so strings, variables and cycle
			// markers are added to the directive in the order they were written.
			foreach(Expression argExpr in dirExpr.Arguments)
			{
				if(argExpr.ExpressionType == ExpressionType.Str)
					dir.AddString((argExpr as LeafExpression).Value);
				else
					if(argExpr.ExpressionType == ExpressionType.Identifier)
					{
						// Identifier arguments must already have signals in the table; only
						// entities deriving from CommonEntity are accepted.
						object o = datapath.GetIdentifier((argExpr as LeafExpression).Value);
						int refid;
						if(o is CommonEntity)
						{
							// Here the entity's Id is taken straight from the CommonEntity,
							// instead of going through getRefId as in the expression cases.
							refid = (o as CommonEntity).Id;
						}
						else
						{
							throw new ApplicationException("internal error, unsupported identifier type");
						}
						dir.AddVariable(sim.signals[(Symid) refid]);
					}
					else
						if(argExpr.ExpressionType == ExpressionType.CycleDirective)
						{
							// The cycle marker takes no value here; what it prints is decided by
							// the directive at run time.
							dir.AddCycle();
						}
						else
							if(argExpr.ExpressionType == ExpressionType.SfgDirective)
							{
								// The "self" argument prints the local name of the owning signal
								// flow graph ($dp prints its datapath), so sfgid must be a known
								// symbol here.
								string name = sim.symbolNames[sfgid];
								// For example, "sys.dp.sfg1" gives "sfg1"; a name with no '.'
								// gives LastIndexOf = -1, so Substring(0) keeps the whole name.
								dir.AddString(name.Substring(name.LastIndexOf('.') + 1));
							}
							else
								if(argExpr.ExpressionType == ExpressionType.DatapathDirective)
								{
									// Adds the model datapath's Name as a fixed string, read once
									// at setup time.
									dir.AddString(datapath.Name);
								}
								else
									if(argExpr.ExpressionType == ExpressionType.HexDirective)
									{
										// Base is a single property of the directive and holds no
										// position, so setting it does not add an output item.
										dir.Base = 16;
									}
									else
										if(argExpr.ExpressionType == ExpressionType.BinDirective)
										{
											dir.Base = 2;
										}
									else
										if(argExpr.ExpressionType == ExpressionType.DecDirective)
										{
											dir.Base = 10;
										}
										else
										{
											// Any other argument is treated as a subexpression,
											// built first and then displayed by its own signal.
											setupExpression(sim, argExpr, sfgid, rtdp, datapath);
											// The signal is fetched by the argument's own id,
											// which the call above has just stored for every kind
											// that builds a stored signal.
											dir.AddVariable(sim.signals[(Symid) argExpr.Id]);
										}
			}
		}

		/// <summary>
		/// Both operands are set up first; identifier operands resolve to the entity's signal and
		/// others to their own expression id.
		/// </summary>
		private static void setupBinaryExpression(Simulation sim, BinaryExpression bExpr, Symid sfgid, Peltatro.Gezel.Simulator.Reference.Datapath rtdp, Datapath datapath)
		{
			// Both operands are built before the operator signal, whatever the operator, so the
			// lookups below find them.
			setupExpression(sim, bExpr.LeftChild, sfgid, rtdp, datapath);
			setupExpression(sim, bExpr.RightChild, sfgid, rtdp, datapath);

			// For example, in a + 3, the identifier a resolves through getRefId to its entity's
			// id, while the constant 3 keeps its own expression id, under which its ConstantSignal
			// was stored.
			int lId = (bExpr.LeftChild.ExpressionType == ExpressionType.Identifier) ?
				SimulationSetup.getRefId(datapath, bExpr.LeftChild as LeafExpression) : 
				bExpr.LeftChild.Id;

			int rId = (bExpr.RightChild.ExpressionType == ExpressionType.Identifier) ?
				SimulationSetup.getRefId(datapath, bExpr.RightChild as LeafExpression) : 
				bExpr.RightChild.Id;

			// Each operator branch below builds its signal under the binary expression's own id,
			// with the left operand first and the right operand second.
			if(bExpr.ExpressionType == ExpressionType.Add)
			{
				sim.signals[(Symid) bExpr.Id] = new AddSignal(
					(Symid) bExpr.Id,
					sim.signals[(Symid) lId],
					sim.signals[(Symid) rId]);
			}
			else
				if(bExpr.ExpressionType == ExpressionType.Sub)
				{
					sim.signals[(Symid) bExpr.Id] = new SubSignal(
						(Symid) bExpr.Id,
						sim.signals[(Symid) lId],
						sim.signals[(Symid) rId]);
				}
				else
					if(bExpr.ExpressionType == ExpressionType.Mul)
					{
						sim.signals[(Symid) bExpr.Id] = new MulSignal(
							(Symid) bExpr.Id,
							sim.signals[(Symid) lId],
							sim.signals[(Symid) rId]);
					}
					else
						if(bExpr.ExpressionType == ExpressionType.Mod)
						{
							// The modulo, division and other operator signals receive only their
							// operand signals here; no checks on zero or width happen at setup.
							sim.signals[(Symid) bExpr.Id] = new ModSignal(
								(Symid) bExpr.Id,
								sim.signals[(Symid) lId],
								sim.signals[(Symid) rId]);
						}
						else
							if(bExpr.ExpressionType == ExpressionType.Div)
							{
								sim.signals[(Symid) bExpr.Id] = new DivSignal(
									(Symid) bExpr.Id,
									sim.signals[(Symid) lId],
									sim.signals[(Symid) rId]);
							}
							else
								if(bExpr.ExpressionType == ExpressionType.And)
								{
									sim.signals[(Symid) bExpr.Id] = new AndSignal(
										(Symid) bExpr.Id,
										sim.signals[(Symid) lId],
										sim.signals[(Symid) rId]);
								}
								else
									if(bExpr.ExpressionType == ExpressionType.Ior)
									{
										sim.signals[(Symid) bExpr.Id] = new IorSignal(
											(Symid) bExpr.Id,
											sim.signals[(Symid) lId],
											sim.signals[(Symid) rId]);
									}
									else
										if(bExpr.ExpressionType == ExpressionType.Xor)
										{
											sim.signals[(Symid) bExpr.Id] = new XorSignal(
												(Symid) bExpr.Id,
												sim.signals[(Symid) lId],
												sim.signals[(Symid) rId]);
										}
										else
											if(bExpr.ExpressionType == ExpressionType.ShiftLeft)
											{
												// The shift amount is the right operand's signal, so
												// it can be a constant or an expression and is
												// evaluated by ShlSignal like any other operand.
												sim.signals[(Symid) bExpr.Id] = new ShlSignal(
													(Symid) bExpr.Id,
													sim.signals[(Symid) lId],
													sim.signals[(Symid) rId]);
											}
											else
												if(bExpr.ExpressionType == ExpressionType.ShiftRight)
												{
													sim.signals[(Symid) bExpr.Id] = new ShrSignal(
														(Symid) bExpr.Id,
														sim.signals[(Symid) lId],
														sim.signals[(Symid) rId]);
												}
												else
													if(bExpr.ExpressionType == ExpressionType.Eq)
													{
														// Comparisons are built like the arithmetic ops;
														// only the signal class differs.
														sim.signals[(Symid) bExpr.Id] = new EqSignal(
															(Symid) bExpr.Id,
															sim.signals[(Symid) lId],
															sim.signals[(Symid) rId]);

													}
													else
														if(bExpr.ExpressionType == ExpressionType.Neq)
														{
															sim.signals[(Symid) bExpr.Id] = new NeqSignal(
																(Symid) bExpr.Id,
																sim.signals[(Symid) lId],
																sim.signals[(Symid) rId]);
														}
														else
															if(bExpr.ExpressionType == ExpressionType.Lt)
															{
																sim.signals[(Symid) bExpr.Id] = new LtSignal(
																	(Symid) bExpr.Id,
																	sim.signals[(Symid) lId],
																	sim.signals[(Symid) rId]);
															}
															else
																if(bExpr.ExpressionType == ExpressionType.Gt)
																{
																	sim.signals[(Symid) bExpr.Id] = new GtSignal(
																		(Symid) bExpr.Id,
																		sim.signals[(Symid) lId],
																		sim.signals[(Symid) rId]);
																}
																else
																	if(bExpr.ExpressionType == ExpressionType.Lte)
																	{
																		sim.signals[(Symid) bExpr.Id] = new LteSignal(
																			(Symid) bExpr.Id,
																			sim.signals[(Symid) lId],
																			sim.signals[(Symid) rId]);
																	}
																	else
																		if(bExpr.ExpressionType == ExpressionType.Gte)
																		{
																			sim.signals[(Symid) bExpr.Id] = new GteSignal(
																				(Symid) bExpr.Id,
																				sim.signals[(Symid) lId],
																				sim.signals[(Symid) rId]);
																		}
																														else
																															if(bExpr.ExpressionType == ExpressionType.Concatenation)
																															{
																																// Operand order matters here, because the left
																																// signal is passed first and the right second, as in
																																// the source expression.
																																sim.signals[(Symid) bExpr.Id] = new ConcatenationSignal(
																																	(Symid) bExpr.Id,
																																	sim.signals[(Symid) lId],
																																	sim.signals[(Symid) rId]);
																															}
																				
																				
																															else
																																if(bExpr.ExpressionType == ExpressionType.Assignment)
																																{
																																	// A branch builds an assignment tied to sfgid and is
																																	// not stored in the signal table here.
																																	new AssignSignal((Symid) bExpr.Id,
																																		sfgid, sim.signals[(Symid) lId],
																																		sim.signals[(Symid) rId]);
																																}
																																else
																																	throw new NotImplementedException();
		}
	}
}
