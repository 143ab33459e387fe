using System.Windows;
using Omega.Infrastructure.Core;
using System.Data.SqlClient;
using System.ServiceProcess;

namespace OEGWeb
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
