/*
 * Ribbon control types that derive from the standard WPF controls and add no members of their own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Library.CustomControls.Ribbon;

public class RibbonSplitButton : SplitButton
{

}

public class RibbonRadioButton : RadioButton
{

}

public class RibbonRepeatButton : RepeatButton
{

}

public class MenuButton : ComboBox
{

}

public class RibbonButton : Button
{

}

public class RibbonMenuItem : MenuItem
{

}

public class RibbonToggleButton : ToggleButton
{

}

public class RibbonToolBar : ToolBar
{

}
