/*
 * Avalonia user control whose constructor only loads its markup-defined layout through
 * InitializeComponent.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace DriverGeek.Views;

public partial class DriversView : UserControl
{
    public DriversView() => InitializeComponent();
}
