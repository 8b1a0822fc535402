-- The hall's script: the start requires this module and calls Main.

function Main()
    print("Hall started")
end

-- A game's request as JSON: {"id":1,"service":"Shop","method":"Buy","args":{...}}.
function FenraliaHall_FromGame(json)
    print("From game: " .. json)
end
