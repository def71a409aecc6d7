<%@ Page Language="C#" Inherits="DrameTec.oboutAJAXPage" ValidateRequest="false" %>
<script runat="server">
class OwnCallbackPanel : DrameTec.CallbackPanel { }
void Page_Init(object s, EventArgs e) { OwnCallbackPanel panel = new OwnCallbackPanel(); panel.ID = "own"; form1.Controls.Add(panel); panel.Controls.Add(new DrameTec.Editor.Editor { ID = "ed1" }); }
</script>
<html><head runat="server"><title>d</title></head><body><form id="form1" runat="server"></form></body></html>
