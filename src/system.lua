-- Read before every presentation, from the folder SPS2 is started in.
-- Its lines run at the start of the presentation's first page.
sps_deffont("sans", "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf")
sps_deffont("bold", "/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf")
sps_deffont("mono", "/usr/share/fonts/truetype/dejavu/DejaVuSansMono.ttf")
-- sps_deffontindex(index, font, size in % of the screen's shorter side)
sps_deffontindex("0", "sans", 6)
sps_deffontindex("1", "bold", 9)
sps_deffontindex("2", "sans", 4)
sps_deffontindex("3", "mono", 5)
-- "4" is the fps overlay's font
sps_deffontindex("4", "mono", 3)
sps_flip_function("CrossFader")
