using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Entities.Impl;
using System.Security.Cryptography;
using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
}
