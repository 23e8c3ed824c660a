/*
 * Declares no fields, so a controller bound to it gets nothing from View.
 */
using ui.framework;

public class UIViewTemplate : UIViewBase
{
}
