// ShareResultComp names these namespaces of the animation library in using directives but uses none of their types;
// they are declared here so that those directives resolve.

namespace XNAAnimation.Controllers
{
}

namespace XNAAnimation.Effects
{
}

namespace XNAAnimation.Interpolators
{
}

namespace XNAAnimation.TransitionModels
{
}
