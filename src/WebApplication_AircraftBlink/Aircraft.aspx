<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Aircraft.aspx.cs" Inherits="WebApplication_AircraftBlink.Aircraft" %>
<html>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel3" runat="server">
            <ContentTemplate>
                <map:Map ID="wfMap" runat="server" Width="800" Height="450" />
                <asp:Timer ID="markerOverlay" runat="server" Interval="1000" OnTick="markerOverlay_Tick" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
