// Part of the Spire.Pdf stand-in. belritro's files name these namespaces in using lines without
// using any of their types. An empty namespace is not written into an assembly, so belritro's
// project compiles this file too; it declares no types.
namespace Spire.Pdf.Graphics { }
namespace Spire.Pdf.Graphics.Fonts { }
namespace Spire.Pdf.Tables { }
namespace Spire.Pdf.General.Find { }
namespace Spire.Pdf.Texts { }
namespace Spire.Pdf.Exporting.XPS.Schema { }
namespace Spire.Pdf.Exporting.Text { }
namespace Spire.Pdf.Annotations { }
namespace Spire.Pdf.Widget { }
namespace Spire.Pdf.Security { }
