<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="ed" Namespace="DrameTec.Editor" Assembly="DrameTec.Editor" %>
<script runat="server">void Sub(object s, EventArgs e) { Posted.Text = Server.HtmlEncode(ed1.Content); }</script>
<html><head runat="server"><title>u</title></head><body><form runat="server"><asp:ScriptManager runat="server" />
<asp:UpdatePanel ID="up" runat="server"><ContentTemplate><ed:Editor ID="ed1" runat="server" AjaxCurrentContent="false" OnClickSubmit="Sub" Content="&lt;p&gt;one&lt;/p&gt;" />
<asp:Button ID="partial" runat="server" Text="Partial" /><pre id="outside"><%= Server.HtmlEncode(ed2.Content) %></pre></ContentTemplate></asp:UpdatePanel>
<ed:Editor ID="ed2" runat="server" AjaxCurrentContent="false" Appearance="lite" ShowQuickFormat="false" Content="&lt;p&gt;earlier&lt;/p&gt;" />
<pre id="posted"><asp:Literal ID="Posted" runat="server" /></pre></form></body></html>
