// A namespace the scripts import (the ModestTree utility library) and use nothing of; a namespace of
// another assembly exists only with a type in it.
namespace ModestTree { internal sealed class NamespaceAnchor { } }
