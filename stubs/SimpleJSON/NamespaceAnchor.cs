// A namespace the scripts import (the SimpleJSON parser) and use nothing of; a namespace of another
// assembly exists only with a type in it.
namespace SimpleJSON { internal sealed class NamespaceAnchor { } }
