/*
 * Holds two small data classes for a 3D cube scene. RubikMove records one turn as an axis, a slice
 * and a clockwise flag. CubeObject pairs a ModelVisual3D with the Transform3DGroup that collects
 * its transforms. Their copy constructors copy fields, so a copied CubeObject shares the same
 * group and visual.
 */
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Windows.Media;

namespace AlvaVio.Framework.UI.Windows
{
    class RubikMove
        {
            internal int _nAxis;
            internal int _nSlice;
            internal bool _bMoveCW;

            internal RubikMove(int nAxis, int nSlice, bool bMoveCW)
            {
                _nAxis = nAxis; _nSlice = nSlice; _bMoveCW = bMoveCW;
            }
            internal RubikMove(RubikMove rm)
            { 
                _nAxis = rm._nAxis;
                _nSlice = rm._nSlice;
                _bMoveCW = rm._bMoveCW;
            }
        }

    class CubeObject
        {
            internal ModelVisual3D _modelVisual3D;
            internal Transform3DGroup _transGroup;
            internal string _Name;

            internal CubeObject(Transform3DGroup transGroup, ModelVisual3D modelVisual3D, string Name)
            {
                _transGroup = transGroup;
                _modelVisual3D = modelVisual3D;
                _Name = Name;
            }
            internal CubeObject(CubeObject co)
            {
                // With a null source all fields stay null, and SetTransform3D on such a copy does
                // nothing.
                if (co != null)
                {
                    _transGroup = co._transGroup;
                    _modelVisual3D = co._modelVisual3D;
                    _Name = co._Name;
                }
            }
            internal void SetTransform3D(Transform3D transform)
            {
                if (_transGroup != null)
                {
                    // Transforms accumulate: each call appends to the group and then assigns the
                    // group to the visual again.
                    _transGroup.Children.Add(transform);
                    _modelVisual3D.Transform = _transGroup;
                }
            }
        }     
  
}
