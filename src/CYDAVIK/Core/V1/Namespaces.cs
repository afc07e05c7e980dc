// Namespaces that the scripts import and that hold nothing of their own.
namespace CYDAVIK.Core.V1.Data { }
namespace CYDAVIK.Core.V1.Lifecycle { }
namespace CYDAVIK.Core.V1.KeyModel { }
namespace CYDAVIK.Core.Bundles.V1B.UI { }
