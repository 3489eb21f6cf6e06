/*
 * Turns the BorderGeometry text into an SVG path sized for this element and stores the result as a
 * changed property. The names OVAL and RECT expand from templates filled with this element's
 * Width, Height and border width. Any other text is split into command letters with their argument
 * strings, and the factory turns each letter into a PathSyntaxCommand. Each command then parses
 * its arguments, and the commands are scaled so the largest horizontal and vertical magnitudes
 * reach the Width and Height of the topmost GeometryElement ancestor. Finally they are joined back
 * into one string.
 */
using BelvaLia.Interpreters.Core.Elements.SVG;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BelvaLia.Interpreters.Core.Elements
{
    public class GeometryElement : SVGElement
    {
        public Dictionary<string, string> KnownGeometries { get; private set; }

        public GeometryElement()
        {
            BorderLeftWidth = 1;
            KnownGeometries = new Dictionary<string, string>();
            // The dictionary must exist before the templates are added, and Dictionary.Add throws
            // on a repeated key, so this setup can run only once per dictionary.
            InitializeKnownGeometries();
        }

        public string BorderGeometry { get; set; }

        public double BorderLeftWidth { get; set; }

        /// <summary>
        /// Writes only into ChangedProperties under the key BorderGeometry, and the BorderGeometry
        /// property keeps its original text. Null or empty text is stored as it came.
        /// </summary>
        public void NormalizeGeometry()
        {
            var normalized = Normalize(BorderGeometry);

            ChangedProperties["BorderGeometry"] = new Base.ComplexValue()
            {
                Value = normalized
            };
        }

        private string Normalize(string geometryPath)
        {
            if (!string.IsNullOrEmpty(geometryPath))
            {
                // The lookup is case-sensitive, so only the exact keys OVAL and RECT take the
                // template branch. Other spellings are parsed as a custom path.
                if (IsKnownGeometry(geometryPath))
                {
                    geometryPath = ProcessKnownGeometry(geometryPath);
                }
                else
                {
                    geometryPath = ProcessCustomGeometry(geometryPath);
                }
            }

            return geometryPath;
        }

        private string ProcessCustomGeometry(string geometryPath)
        {
            var commands = new List<PathSyntaxCommand>();

            // The Parse methods of the commands split only on commas and spaces, so line breaks
            // become spaces first. Otherwise two numbers on either side of a break would stay
            // glued together.
            geometryPath = geometryPath.Replace('\n', ' ').Replace('\r', ' ');

            var tuples = ParseInputString(geometryPath);

            if (tuples.Count == 0)
            {
                return "";
            }

            foreach (var tuple in tuples)
            {
                var command = PathSyntaxCommandFactory.Create(tuple.Item1);
                command.Parse(tuple.Item2);
                commands.Add(command);
            }

            var values = new List<double>();

            foreach (var item in commands)
            {
                // Horizontal extent is the largest absolute X or Width value over all commands.
                // Setting values such as arc flags are left out.
                values.AddRange(item.Elements.Where(x => x.Type == PathSyntaxCommandElementType.X ||
                    x.Type == PathSyntaxCommandElementType.Width).Select(x => Math.Abs(Convert.ToDouble(x.Value, CultureInfo.InvariantCulture))));
            }

            if (values.Count == 0)
            {
                return "";
            }

            var maxWidthElement = values.Max();
            values.Clear();

            foreach (var item in commands)
            {
                values.AddRange(item.Elements.Where(x => x.Type == PathSyntaxCommandElementType.Y
                    || x.Type == PathSyntaxCommandElementType.Height).Select(x => Math.Abs(Convert.ToDouble(x.Value, CultureInfo.InvariantCulture))));
            }

            if (values.Count == 0)
            {
                return "";
            }

            var maxHeightElement = values.Max();

            // A zero extent on either axis would divide by zero during scaling, so the path is
            // returned unscaled, with its line breaks already replaced.
            if (maxHeightElement == 0 || maxWidthElement == 0)
            {
                return geometryPath;
            }

            var fartehestParent = GetFarthestParent(this);

            // Example: an ancestor with Width 100 and Height 40 and the path M 0,0 L 50,20 give
            // maxima 50 and 20. The L point becomes 100.00,40.00 and the M point stays 0.00,0.00.
            commands.ToList().ForEach(x => x.Normalize(fartehestParent.Width, fartehestParent.Height, maxWidthElement, maxHeightElement));

            geometryPath = string.Join(" ", commands.Select(x => x.GetStringRepresentation()));

            return geometryPath;
        }

        /// <summary>
        /// Climbs the Parent chain while it holds GeometryElements and returns the last one. An
        /// element whose Parent is anything else, or null, returns itself.
        /// </summary>
        private GeometryElement GetFarthestParent(GeometryElement el)
        {
            if (!(el.Parent is GeometryElement))
            {
                return el;
            }
            else
            {
                return GetFarthestParent(el.Parent as GeometryElement);
            }
        }

        private List<Tuple<string, string>> ParseInputString(string geometryPath)
        {
            var stringTuples = new List<Tuple<string, string>>();

            // At each command letter, j runs over the following digits, commas, minus signs, dots
            // and whitespace, which become that letter's argument string, and i then jumps to
            // where j stopped. Other characters are skipped one at a time. Example: M 0,0 L 10,5 Z
            // gives (M, " 0,0 "), (L, " 10,5 ") and (Z, null).
            int i = 0, j = i + 1;
            while (i < geometryPath.Length)
            {
                if (PathSyntaxCommand.Commands.Contains(geometryPath[i].ToString()))
                {
                    string value = null;
                    for (; j < geometryPath.Length && (char.IsNumber(geometryPath[j]) || geometryPath[j] == ',' || geometryPath[j] == '-' || geometryPath[j] == '.' || char.IsWhiteSpace(geometryPath[j])); j++)
                    {
                        value = value + geometryPath[j].ToString();
                    }

                    stringTuples.Add(Tuple.Create<string, string>(geometryPath[i].ToString(), value));
                }
                i = j;
                j = i + 1;
            }

            return stringTuples;
        }

        private void InitializeKnownGeometries()
        {
            if (KnownGeometries == null)
            {
                KnownGeometries = new Dictionary<string, string>();
            }
            this.KnownGeometries.Add("OVAL", "m{0},{1} a {2},{3} 0 1, 0, {4}, 0 a {2},{3} 0 1, 0, -{4}, 0 z");
            this.KnownGeometries.Add("RECT", "M 0,0 L {0},0 L {0},{1} L 0,{1} Z");
        }

        private string ProcessKnownGeometry(string geometryPath)
        {
            if (geometryPath.ToUpper().CompareTo("OVAL") == 0)
            {
                var halfWidth = Width / 2;
                var halfHeight = Height / 2;
                // Example: Width 100, Height 40 and BorderLeftWidth 1, in a culture using a
                // decimal point, give m0.5,20.5 a 50,20 0 1, 0, 100, 0 a 50,20 0 1, 0, -100, 0 z,
                // which draws two half-ellipse arcs starting from the left middle point.
                geometryPath = string.Format(this.KnownGeometries["OVAL"], BorderLeftWidth / 2, (BorderLeftWidth / 2) + halfHeight, halfWidth, halfHeight, 2 * halfWidth);
            }
            else if (geometryPath.ToUpper().CompareTo("RECT") == 0)
            {
                // Example: Width 100 and Height 40 give M 0,0 L 100,0 L 100,40 L 0,40 Z.
                geometryPath = string.Format(this.KnownGeometries["RECT"], Width, Height);
            }

            return geometryPath;
        }

        private bool IsKnownGeometry(string geometry)
        {
            if (KnownGeometries == null)
            {
                InitializeKnownGeometries();
            }

            return KnownGeometries.ContainsKey(geometry);
        }
    }
}
