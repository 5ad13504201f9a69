using static Cyvevia.Base.Services.DialogService.DialogProvider.ShowDialogDefault;
using Cyvevia.Bureau.Base.ExtendedBase;
using Cyvevia.Bureau.Base.Services.SetupConfiguration;
using Cyvevia.Bureau.Constants;
using Cyvevia.Bureau.Constants.DocumentManager;
using Cyvevia.Bureau.Data;
using Cyvevia.Bureau.Data.Entities.Impl;
using Cyvevia.Bureau.Data.Entities.Impl.Extend;
using Cyvevia.Bureau.DBQueries;
using Cyvevia.Bureau.ViewModels.Impl.DocumentManagerViewModels;
using System.Security.Cryptography;
using System.Windows.Controls;

namespace Cyvevia.Bureau.Modules.DocumentManagerModule.Source.ViewModels
{
}
