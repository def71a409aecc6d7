<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Register TagPrefix="ed" Namespace="DrameTec.Editor" Assembly="DrameTec.Editor" %>
<script runat="server">
    void Show(string what)
    {
        Result.Text = "<h3>" + what + "</h3><p>Content:</p><pre id=\"posted\">" + Server.HtmlEncode(editor.Content) +
            "</pre><p>PlainText:</p><pre id=\"plain\">" + Server.HtmlEncode(editor.PlainText) + "</pre>" + Result.Text;
    }
    void editor_ClickSubmit(object sender, EventArgs e) { Show("ClickSubmit"); }
    void editor_ClickCancel(object sender, EventArgs e) { Show("ClickCancel"); }
    void editor_ContentChanged(object sender, EventArgs e) { Show("ContentChanged"); }
</script>
<!DOCTYPE html>
<html>
<head><title>Editor sample</title></head>
<body>
<form id="form1" runat="server">
    <ed:Editor ID="editor" runat="server" Height="400" Width="800" PreviewMode="true"
        OnClickSubmit="editor_ClickSubmit" OnClickCancel="editor_ClickCancel" OnContentChanged="editor_ContentChanged"
        Content="&lt;p&gt;Hello, &lt;b&gt;world&lt;/b&gt;!&lt;/p&gt;" />
    <asp:RequiredFieldValidator ID="required" runat="server" ControlToValidate="editor" ErrorMessage="The content is required" />
    <asp:Literal ID="Result" runat="server" />
</form>
</body>
</html>
