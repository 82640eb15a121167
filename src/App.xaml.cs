using System;
using System.Windows;

namespace Meltazo
{
    public partial class App : Application
    {
    }
}
