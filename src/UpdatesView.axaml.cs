/*
 * Avalonia user control whose layout comes entirely from its AXAML markup.
 */
using Avalonia.Controls;
using DriverGeek.ViewModels;

namespace DriverGeek.Views;

public partial class UpdatesView : UserControl
{
    public UpdatesView()
    {
        // Builds the AXAML-defined children, which don't exist before this call.
        InitializeComponent();
    }
}
