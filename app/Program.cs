using System;
using System.Windows;
using Cyvevia.Bureau.Base;
using Cyvevia.Bureau.Data;
using Unity;

namespace Cyvevia.Bureau.DocumentManagerApp
{
    /// <summary>
    /// The start: the host's part of the program. It builds the container the way the host
    /// program does and shows the module in one window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            IUnityContainer container = new UnityContainer();
            UnityForBureauBase.Mgr.Decorate(container);
            UnityForData.Mgr.Decorate(container);

            var window = new Window { Title = "Document manager", Width = 1200, Height = 800 };
            new Application().Run(window);
        }
    }
}
