<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="WebApplication_AircraftBlink.WebForm1" %>
<html>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <map:Map ID="Map1" runat="server" Width="800" Height="450" />
    </form>
</body>
</html>
