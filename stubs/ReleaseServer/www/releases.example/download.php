<?xml version="1.0" encoding="utf-8"?>
<FingerPoint>
  <Group Name="Tools" Title="Tools">
    <App Name="Pocket Notes" Title="Pocket Notes" Path="@details" Arguments="http://releases.example/apps/pocketnotes.xml" Description="A notepad for fingers" />
    <App Name="Tiny Clock" Title="Tiny Clock" Path="@details" Arguments="http://releases.example/apps/tinyclock.xml" Description="A clock for the Today screen" />
  </Group>
  <Group Name="Games" Title="Games">
    <App Name="Lost Game" Title="Lost Game" Path="@details" Arguments="http://releases.example/apps/lostgame.xml" Description="Its page is gone" />
  </Group>
</FingerPoint>
