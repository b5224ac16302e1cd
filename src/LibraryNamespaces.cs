// Tool libraries some forms import; nothing of theirs is used.
namespace GmaTools
{
}

namespace CommonLibrary
{
}
