using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using MACTrackBarLib;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using FASTTools;
using Telegram.Bot;

namespace FAST
{
    public partial class FASTMainCompact : System.Windows.Forms.Form
    {

    }
}
