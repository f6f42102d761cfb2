<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm2.aspx.cs" Inherits="WebApplication_AircraftBlink.WebForm2" %>
<html>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server">
            <ContentTemplate>
                <map:Map ID="wfMap" runat="server" Width="800" Height="450" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
