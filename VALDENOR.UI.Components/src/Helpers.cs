using VALDENOR.Resources;
using VALDENOR.Windows.Controls;

using SelreFen.Application.Core;

namespace VALDENOR.UI.Components
{
}
