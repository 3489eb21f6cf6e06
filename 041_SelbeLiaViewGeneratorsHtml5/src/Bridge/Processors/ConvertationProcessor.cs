/*
 * Converts interpreter-side convertation definitions and their usages into the Custom* objects of
 * the generated model. ProcessType turns a HashConvertationType or DefaultValueConvertationType
 * into a type description whose points carry static source and target connections. Process turns a
 * ConvertationUsage into a CustomHashConvertationUsage whose points may be static or bound to a
 * single backward connection. Both paths share ProcessStaticEndpoint, which builds a scheme
 * connection from ctx.ConnectionFactory holding a converted StaticValue. Any other convertation
 * type yields null from both entry points.
 */
using SelbeLia.View.Generators.Html5.Bridge.Processors.Actions;
using SelbeLia.View.Model.DataModel;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using System.Collections.Generic;
using System.Linq;
using DataModel = SelbeLia.View.Model.DataModel;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    public class ConvertationProcessor
    {
        /// <summary>
        /// Returns null in three cases: a null usage, a hash usage whose static source keys repeat,
        /// and a type that is neither hash nor default-value. A default-value usage gets an empty
        /// point array. The elem, serverVariables and ctx arguments are only passed on to build the
        /// connections for points.
        /// </summary>
        internal static CustomHashConvertationUsage Process(ConvertationUsage sourceUsage, IConnectionHolder elem, IList<ServerVariableElement> serverVariables, ProcessingContext ctx)
        {
            if (sourceUsage == null)
            {
                return null;
            }

            var type = sourceUsage.Type;
            if (type is HashConvertationType)
            {
                var customUsage = new CustomHashConvertationUsage()
                {
                    TypeId = BridgeConverter.ConvertUID(sourceUsage.Type.ID),
                    ValueFormat = type.ValueFormat
                };
                // A null point list is exported as an empty array rather than null, and it skips
                // the uniqueness check below.
                if (sourceUsage.Points == null)
                {
                    customUsage.Points = new CustomUsagePoint[0];
                    return customUsage;
                }
                else
                {
                    customUsage.Points = new CustomUsagePoint[sourceUsage.Points.Length];
                    for (int i = 0; i < customUsage.Points.Length; i++)
                    {
                        // Points keep their source order and index, and each one is converted on
                        // its own through ProcessUsagePoint.
                        customUsage.Points[i] = ProcessUsagePoint(sourceUsage.Points[i], elem, serverVariables, ctx);
                    }
                }

                // Only sources whose endpoint data source is a StaticValue take part. Dynamic
                // sources and null Sources map to null, and the Key != null filter drops them.
                // Grouping uses StaticValue's own equality, so two points count as duplicates only
                // when that comparison treats their values as equal.
                if (customUsage.Points
                    .Select((x) => x.Source?.Source.DataSource as BelvaLia.Interpreters.Core.Elements.StaticValue)
                    .GroupBy((x) => x)
                    .Where((g) => g.Key != null)
                    .Where((g) => g.Count() > 1)
                    .Select((g) => g.Key)
                    .ToList().Count > 0)
                {
                    // Значения-ключи в правой части для конвертации не уникальны => не экспортируем
                    return null;
                }

                return customUsage;
            }
            else if(type is DefaultValueConvertationType)
            {
                return new CustomHashConvertationUsage()
                {
                    Points = new CustomUsagePoint[0],
                    TypeId = BridgeConverter.ConvertUID((type as DefaultValueConvertationType).ID),
                    ValueFormat = type.ValueFormat
                };
            }
            return null;
        }

        /// <summary>
        /// Hash types copy the format, the interpolation settings and the points. Sources are
        /// converted by SourceSTType, while targets and DefaultValue are converted by TargetSTType.
        /// Default-value types keep only Id and ValueFormat.
        /// </summary>
        internal static CustomConvertation ProcessType(ConvertationType type, ProcessingContext ctx)
        {
            if (type is HashConvertationType)
            {
                var hashType = type as HashConvertationType;
                var custom = new CustomHashConvertationType();
                custom.Id = BridgeConverter.ConvertUID(type.ID);
                custom.ValueFormat = hashType.ValueFormat;
                custom.SourceType = type.SourceInterpolationType;
                custom.TargetType = type.TargetInterpolationType;
                custom.InterpolateSource = hashType.InterpolateSource;
                custom.InterpolateTarget = hashType.InterpolateTarget;
                if (hashType.DefaultValue != null)
                {
                    custom.DefaultValue = ProcessStaticEndpoint(hashType.DefaultValue, type.TargetSTType, ctx);
                }
                custom.Points = new CustomTypePoint[type.Points.Length];
                for (int i = 0; i < custom.Points.Length; i++)
                {
                    custom.Points[i] = new CustomTypePoint
                    {
                        Name = type.Points[i].Name,
                        Source = ProcessStaticEndpoint(type.Points[i].SourceValue, type.SourceSTType, ctx),
                        Target = ProcessStaticEndpoint(type.Points[i].TargetValue, type.TargetSTType, ctx)
                    };
                }
                return custom;
            }
            else if (type is DefaultValueConvertationType)
            {
                var defaultType = type as DefaultValueConvertationType;
                var custom = new CustomDefaultValueTypeConvertation();
                custom.Id = BridgeConverter.ConvertUID(type.ID);
                custom.ValueFormat = (type as DefaultValueConvertationType).ValueFormat;

                return custom;
            }
            return null;
        }


        private static CustomUsagePoint ProcessUsagePoint(HashPoint point, IConnectionHolder elem, IList<ServerVariableElement> serverVariables, ProcessingContext ctx)
        {
            var usagePoint = new CustomUsagePoint();
            usagePoint.Name = point.Name;
            usagePoint.Source = ProcessUsagePointComponent(point.SourceValue, elem, serverVariables, ctx);
            usagePoint.Target = ProcessUsagePointComponent(point.TargetValue, elem, serverVariables, ctx);
            return usagePoint;
        }

        private static IConnection ProcessUsagePointComponent(DataModel.Parameter param, IConnectionHolder elem, IList<ServerVariableElement> serverVariables, ProcessingContext ctx)
        {
            IConnection res = null;
            // A parameter that is not dynamized, or is dynamized with no connections, becomes a
            // static endpoint whose value is converted as "STRING", whatever the convertation's ST
            // types are. With more than one connection neither branch runs and null is returned,
            // so that side of the point is left empty.
            if (!param.IsDynamized || param.Connections.Length == 0)
            {
                res = ProcessStaticEndpoint(param, "STRING", ctx);
            }
            else if (param.Connections.Length == 1)
            {
                // Single throws InvalidOperationException if the only connection is not
                // "Backward". The created connection is then reversed with ChangeDirection.
                var connection = param.Connections.Where((x) => x.Direction == "Backward").Single();
                res = ConnectionsProcessor.CreateConnection(elem, param, connection, serverVariables, ctx, ConnectionSourceType.Scheme);
                res.ChangeDirection();
            }
            return res;
        }

        /// <summary>
        /// Only Operation and Source are set. The endpoint is typed Static and carries param.Value
        /// converted by BridgeConverter for the given STType.
        /// </summary>
        private static IConnection ProcessStaticEndpoint(Model.DataModel.Parameter param, string STType, ProcessingContext ctx)
        {
            var staticConnection = ctx.ConnectionFactory.CreateSchemeConnection();
            staticConnection.Operation = BelvaLia.Interpreters.Core.Elements.Operation.None;
            staticConnection.Source = new ConnectionEndpoint()
            {
                DataSource = new StaticValue(BridgeConverter.ConverParameterValueBySTType(STType, param.Value, ctx)),
                Type = ConnectionType.Static
            };
            return staticConnection;
        }
    }
}
