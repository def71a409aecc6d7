<%@ Page Language="C#" Inherits="DrameTec.oboutAJAXPage" ValidateRequest="false" %>
<%@ Register TagPrefix="ed" Namespace="DrameTec.Editor" Assembly="DrameTec.Editor" %>
<%@ Register TagPrefix="cb" Namespace="DrameTec" Assembly="DrameTec.AjaxPage" %>
<script runat="server">void Sub(object s, EventArgs e) { Posted.Text = Server.HtmlEncode(ed1.Content); }</script>
<html><head runat="server"><title>c</title></head><body><form runat="server">
<cb:CallbackPanel ID="cp" runat="server" RenderMethod="OnCallback"><ed:Editor ID="ed1" runat="server" OnClickSubmit="Sub" Content="&lt;p&gt;one&lt;/p&gt;" /></cb:CallbackPanel>
<pre id="posted"><asp:Literal ID="Posted" runat="server" /></pre></form></body></html>
