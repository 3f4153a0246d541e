using System;
using Peltatro.Gezel.Model;

namespace Peltatro.Gezel.Simulator.Reference.Setup
{
	using Datapath=Peltatro.Gezel.Model.Datapath;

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
			if(expression is BinaryExpression)
			{
				setupBinaryExpression(simulation, (expression as BinaryExpression), sfgid, rtdp, datapath);
			}
			else
				if(expression.ExpressionType == ExpressionType.ExpressionConst)
				{
					simulation.signals[(Symid) expression.Id] = new ConstantSignal(
						(Symid) expression.Id, (expression as LeafExpression).Value
						);
				}
				else
					if(expression.ExpressionType == ExpressionType.ExpressionId)
					{
						// A plain identifier gets no signal of its own; parents resolve it through
						// getRefId to the signal of the named entity.
						return;
					}
					else
						if(expression.ExpressionType == ExpressionType.ExpressionTypeDirective)
						{
							// directive
							DirectiveExpression dirExpr = expression as DirectiveExpression;
							FinishDirective dir = new FinishDirective(simulation, 
								(Symid) dirExpr.Id, sfgid, rtdp);
							simulation.directives[(Symid) dirExpr.Id] = dir;
						}
						else
							if(expression.ExpressionType == ExpressionType.ExpressionTypeDisplayDirective)
							{
								setupDisplayDirective(simulation, expression, ref sfgid, rtdp, datapath);
							}
							else
							if(expression.ExpressionType == ExpressionType.ExpressionTypeIndex)
							{

								IndexExpression lookupExpr = expression as IndexExpression;
								setupExpression(simulation, lookupExpr.IndexExpr, sfgid,
									rtdp, datapath);

								// An identifier index refers to the entity's signal, while any
								// other index refers to the signal just built for that
								// subexpression.
								int indexRefId = 
									(lookupExpr.IndexExpr.ExpressionType == ExpressionType.ExpressionId) ?
										SimulationSetup.getRefId(datapath, lookupExpr.IndexExpr as LeafExpression) : 
										((Expression) lookupExpr.IndexExpr).Id;

								int lookupTableId = (int) SimulationSetup.getRefId(datapath, lookupExpr.Identifier as LeafExpression);

								simulation.signals[(Symid) expression.Id] = new LookupSignal((Symid) expression.Id,
									simulation.signals[(Symid) indexRefId], simulation.lookupTables[(Symid) lookupTableId]);
							}
							else
								if(expression.ExpressionType == ExpressionType.ExpressionTypeTernary)
								{
									setupTernaryExpression(simulation, expression, ref sfgid, rtdp, datapath);
								}
								else
									if(expression.ExpressionType == ExpressionType.NegateExpression)
									{
										UnaryExpression uExpr = expression as UnaryExpression;
										setupExpression(simulation, uExpr.Child, sfgid, rtdp, datapath);
										int cId = (uExpr.Child.ExpressionType == ExpressionType.ExpressionId) ?
											SimulationSetup.getRefId(datapath, uExpr.Child as LeafExpression) : 
											((Expression) uExpr.Child).Id;
										simulation.signals[(Symid) expression.Id] = new NegSignal((Symid) expression.Id,
											simulation.signals[(Symid) cId]);
									}
									else
										if(expression.ExpressionType == ExpressionType.LognotExpression)
										{
											UnaryExpression uExpr = expression as UnaryExpression;
											setupExpression(simulation, uExpr.Child, sfgid, rtdp, datapath);
											int cId = (uExpr.Child.ExpressionType == ExpressionType.ExpressionId) ?
												SimulationSetup.getRefId(datapath, uExpr.Child as LeafExpression) : 
												((Expression) uExpr.Child).Id;
											simulation.signals[(Symid) expression.Id] = new NotSignal((Symid) expression.Id,
												simulation.signals[(Symid) cId]);
										}
											
											
										else if(expression.ExpressionType == ExpressionType.ExpressionTypeCast)
										{
											CastExpression cExpr = expression as CastExpression;
											setupExpression(simulation, cExpr.Child, sfgid, rtdp, datapath);
											int cId = (cExpr.Child.ExpressionType == ExpressionType.ExpressionId) ?
												SimulationSetup.getRefId(datapath, cExpr.Child as LeafExpression) : 
												((Expression) cExpr.Child).Id;
											simulation.signals[(Symid) expression.Id] = new CastSignal((Symid) expression.Id,
												cExpr.Width, (cExpr.Signed) ? 1 : 0, simulation.signals[(Symid) cId]);
										}

										else if(expression.ExpressionType == ExpressionType.ExpressionTypeRange)
										{
											RangeExpression rExpr = expression as RangeExpression;
											setupExpression(simulation, rExpr.Child, sfgid, rtdp, datapath);
											int cId = (rExpr.Child.ExpressionType == ExpressionType.ExpressionId) ?
												SimulationSetup.getRefId(datapath, rExpr.Child as LeafExpression) : 
												((Expression) rExpr.Child).Id;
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
			setupExpression(sim, tExpr.Condition, sfgid, rtdp, datapath);
			setupExpression(sim, tExpr.LeftChild, sfgid, rtdp, datapath);
			setupExpression(sim, tExpr.RightChild, sfgid, rtdp, datapath);

			int conditionId = (tExpr.Condition.ExpressionType == ExpressionType.ExpressionId) ?
				SimulationSetup.getRefId(datapath, tExpr.Condition as LeafExpression) : 
				((Expression) tExpr.Condition).Id;

			int leftChildId = (tExpr.LeftChild.ExpressionType == ExpressionType.ExpressionId) ?
				SimulationSetup.getRefId(datapath, tExpr.LeftChild as LeafExpression) : 
				((Expression) tExpr.LeftChild).Id;

			int rightChildId = (tExpr.RightChild.ExpressionType == ExpressionType.ExpressionId) ?
				SimulationSetup.getRefId(datapath, tExpr.RightChild as LeafExpression) : 
				((Expression) tExpr.RightChild).Id;

			TernarySignal tSignal =
				new TernarySignal((Symid) tExpr.Id,
				sim.signals[(Symid) conditionId],
				sim.signals[(Symid) leftChildId],
				sim.signals[(Symid) rightChildId]);

			sim.signals[(Symid) tExpr.Id] = tSignal;
		}

		/// <summary>
		/// Arguments are processed in order; a hex, bin or dec argument changes the base for the
		/// whole directive, so the last one given wins.
		/// </summary>
		private static void setupDisplayDirective(Simulation sim, Expression expr, ref Symid sfgid, Peltatro.Gezel.Simulator.Reference.Datapath rtdp, Datapath datapath)
		{
			DirectiveExpression dirExpr = expr as DirectiveExpression;
			DisplayDirective dir = new DisplayDirective((Symid) expr.Id, sfgid, rtdp);
			sim.directives[(Symid) dirExpr.Id] = dir;
			foreach(Expression argExpr in dirExpr.Arguments)
			{
				if(argExpr.ExpressionType == ExpressionType.ExpressionString)
					dir.AddString((argExpr as LeafExpression).Value);
				else
					if(argExpr.ExpressionType == ExpressionType.ExpressionId)
					{
						// Identifier arguments must already have signals in the table; only
						// entities deriving from CommonEntity are accepted.
						object o = datapath.GetIdentifier((argExpr as LeafExpression).Value);
						int refid;
						if(o is CommonEntity)
						{
							refid = (o as CommonEntity).Id;
						}
						else
						{
							throw new ApplicationException("internal error, unsupported identifier type");
						}
						dir.AddVariable(sim.signals[(Symid) refid]);
					}
					else
						if(argExpr.ExpressionType == ExpressionType.ExpressionTypeCycle)
						{
							dir.AddCycle();
						}
						else
							if(argExpr.ExpressionType == ExpressionType.ExpressionTypeSelf)
							{
								// The "self" argument prints the symbol name of the owning signal
								// flow graph, so sfgid must be a known symbol here.
								string name = sim.symbolNames[sfgid];
								dir.AddString(name);
							}
							else
								if(argExpr.ExpressionType == ExpressionType.ExpressionTypeName)
								{
									dir.AddString(datapath.Name);
								}
								else
									if(argExpr.ExpressionType == ExpressionType.ExpressionTypeHex)
									{
										dir.Base = 16;
									}
									else
										if(argExpr.ExpressionType == ExpressionType.ExpressionTypeBin)
										{
											dir.Base = 2;
										}
									else
										if(argExpr.ExpressionType == ExpressionType.ExpressionTypeDec)
										{
											dir.Base = 10;
										}
										else
										{
											// Any other argument is treated as a subexpression,
											// built first and then displayed by its own signal.
											setupExpression(sim, argExpr, sfgid, rtdp, datapath);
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
			setupExpression(sim, bExpr.LeftChild, sfgid, rtdp, datapath);
			setupExpression(sim, bExpr.RightChild, sfgid, rtdp, datapath);

			int lId = (bExpr.LeftChild.ExpressionType == ExpressionType.ExpressionId) ?
				SimulationSetup.getRefId(datapath, bExpr.LeftChild as LeafExpression) : 
				((Expression) bExpr.LeftChild).Id;

			int rId = (bExpr.RightChild.ExpressionType == ExpressionType.ExpressionId) ?
				SimulationSetup.getRefId(datapath, bExpr.RightChild as LeafExpression) : 
				((Expression) bExpr.RightChild).Id;

			if(bExpr.ExpressionType == ExpressionType.ExpressionTypeAdd)
			{
				sim.signals[(Symid) bExpr.Id] = new AddSignal(
					(Symid) bExpr.Id,
					sim.signals[(Symid) lId],
					sim.signals[(Symid) rId]);
			}
			else
				if(bExpr.ExpressionType == ExpressionType.ExpressionTypeSub)
				{
					sim.signals[(Symid) bExpr.Id] = new SubSignal(
						(Symid) bExpr.Id,
						sim.signals[(Symid) lId],
						sim.signals[(Symid) rId]);
				}
				else
					if(bExpr.ExpressionType == ExpressionType.ExpressionTypeMul)
					{
						sim.signals[(Symid) bExpr.Id] = new MulSignal(
							(Symid) bExpr.Id,
							sim.signals[(Symid) lId],
							sim.signals[(Symid) rId]);
					}
					else
						if(bExpr.ExpressionType == ExpressionType.ExpressionTypeMod)
						{
							sim.signals[(Symid) bExpr.Id] = new ModSignal(
								(Symid) bExpr.Id,
								sim.signals[(Symid) lId],
								sim.signals[(Symid) rId]);
						}
						else
							if(bExpr.ExpressionType == ExpressionType.ExpressionTypeDiv)
							{
								sim.signals[(Symid) bExpr.Id] = new DivSignal(
									(Symid) bExpr.Id,
									sim.signals[(Symid) lId],
									sim.signals[(Symid) rId]);
							}
							else
								if(bExpr.ExpressionType == ExpressionType.LogicalAndOperator)
								{
									sim.signals[(Symid) bExpr.Id] = new AndSignal(
										(Symid) bExpr.Id,
										sim.signals[(Symid) lId],
										sim.signals[(Symid) rId]);
								}
								else
									if(bExpr.ExpressionType == ExpressionType.LogicalOrOperator)
									{
										sim.signals[(Symid) bExpr.Id] = new IorSignal(
											(Symid) bExpr.Id,
											sim.signals[(Symid) lId],
											sim.signals[(Symid) rId]);
									}
									else
										if(bExpr.ExpressionType == ExpressionType.LogicalXorOperator)
										{
											sim.signals[(Symid) bExpr.Id] = new XorSignal(
												(Symid) bExpr.Id,
												sim.signals[(Symid) lId],
												sim.signals[(Symid) rId]);
										}
										else
											if(bExpr.ExpressionType == ExpressionType.LeftShiftOperator)
											{
												sim.signals[(Symid) bExpr.Id] = new ShlSignal(
													(Symid) bExpr.Id,
													sim.signals[(Symid) lId],
													sim.signals[(Symid) rId]);
											}
											else
												if(bExpr.ExpressionType == ExpressionType.RightShiftOperator)
												{
													sim.signals[(Symid) bExpr.Id] = new ShrSignal(
														(Symid) bExpr.Id,
														sim.signals[(Symid) lId],
														sim.signals[(Symid) rId]);
												}
												else
													if(bExpr.ExpressionType == ExpressionType.EqualityOperator)
													{
														sim.signals[(Symid) bExpr.Id] = new EqSignal(
															(Symid) bExpr.Id,
															sim.signals[(Symid) lId],
															sim.signals[(Symid) rId]);

													}
													else
														if(bExpr.ExpressionType == ExpressionType.InequalityOperator)
														{
															sim.signals[(Symid) bExpr.Id] = new NeqSignal(
																(Symid) bExpr.Id,
																sim.signals[(Symid) lId],
																sim.signals[(Symid) rId]);
														}
														else
															if(bExpr.ExpressionType == ExpressionType.ExpressionTypeLt)
															{
																sim.signals[(Symid) bExpr.Id] = new LtSignal(
																	(Symid) bExpr.Id,
																	sim.signals[(Symid) lId],
																	sim.signals[(Symid) rId]);
															}
															else
																if(bExpr.ExpressionType == ExpressionType.ExpressionTypeGt)
																{
																	sim.signals[(Symid) bExpr.Id] = new GtSignal(
																		(Symid) bExpr.Id,
																		sim.signals[(Symid) lId],
																		sim.signals[(Symid) rId]);
																}
																else
																	if(bExpr.ExpressionType == ExpressionType.ExpressionTypeLte)
																	{
																		sim.signals[(Symid) bExpr.Id] = new LteSignal(
																			(Symid) bExpr.Id,
																			sim.signals[(Symid) lId],
																			sim.signals[(Symid) rId]);
																	}
																	else
																		if(bExpr.ExpressionType == ExpressionType.ExpressionTypeGte)
																		{
																			sim.signals[(Symid) bExpr.Id] = new GteSignal(
																				(Symid) bExpr.Id,
																				sim.signals[(Symid) lId],
																				sim.signals[(Symid) rId]);
																		}
																														else
																															if(bExpr.ExpressionType == ExpressionType.ExpressionTypeConcat)
																															{
																																sim.signals[(Symid) bExpr.Id] = new ConcatenationSignal(
																																	(Symid) bExpr.Id,
																																	sim.signals[(Symid) lId],
																																	sim.signals[(Symid) rId]);
																															}
																				
																				
																															else
																																if(bExpr.ExpressionType == ExpressionType.ExpressionTypeBranch)
																																{
																																	// A branch builds an assignment tied to sfgid and is
																																	// not stored in the signal table here.
																																	AssignSignal aSignal =
																																		new AssignSignal((Symid) bExpr.Id,
																																		sfgid, sim.signals[(Symid) lId],
																																		sim.signals[(Symid) rId]);
																																}
																																else
																																	throw new NotImplementedException();
		}
	}
}
