namespace Owf.Controls { }
