// Namespaces that the scripts import and that hold nothing of their own.
namespace CYDAVIK.Core.V1.Frameworks.MonoMVC.Interfaces { }
namespace CYDAVIK.Core.V1.Frameworks.Runner.Format { }
namespace CYDAVIK.Core.V1.Frameworks.Logger.Core.Unity { }
namespace CYDAVIK.Core.V1.Frameworks.SimpleJSON { }
namespace CYDAVIK.State.V1 { }
namespace CYDAVIK.SubjectPagesKeyboard.V1.Utils { }
namespace Core.Localization.LinguaFranca.Runtime.Core.Localization.LinguaFranca.Unity.Utils { }
namespace CYDAVIK.Core.V1.Log { }
namespace CYDAVIK.Core.Bundles.V2A { }
namespace CYDAVIK.Core.V1.WebServices.Types { }
namespace Core.Transition.V1 { }
namespace Core.Localization.LinguaFranca.Editor { }
namespace CYDAVIK.Core.V1.Tween { }
namespace CYDAVIK.Core.Animations.V1 { }
