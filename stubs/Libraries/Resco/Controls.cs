// Stand-in for Resco mobile controls (Resco.Controls): the shared enums, and the namespaces the app only imports.
namespace Resco.Controls
{
    public enum ContentAlignment
    {
        TopLeft,
        TopRight,
        Left,
        Middle,
        MiddleLeft,
        MiddleCenter
    }

    public enum FontStyle
    {
        Regular,
        Bold,
        Italic
    }
}

// Imported by the app's files, nothing used from them.
namespace Resco.Controls.OutlookControls { internal class NamespaceHolder { } }
namespace Resco.Controls.CommonControls { internal class NamespaceHolder { } }
namespace Resco.Controls.SmartGrid { internal class NamespaceHolder { } }
namespace Resco.Controls.AdvancedComboBox { internal class NamespaceHolder { } }
namespace Resco.Controls.AdvancedTypes { internal class NamespaceHolder { } }
namespace Resco.SimpleDialog { internal class NamespaceHolder { } }
