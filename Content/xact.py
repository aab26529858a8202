#!/usr/bin/env python3
"""Writes the game's XACT audio project as MonoGame's AudioEngine, WaveBank and SoundBank read it:
xact.xgs (one category), myWaveBank.xwb (two silent 16-bit mono PCM waves: a long one for the
music, a short one for the effects) and mySoundBank.xsb (one simple cue for each name below).
The real sounds are not to be had: these are silent placeholders. Usage: xact.py OUTPUT_FOLDER"""
import os
import struct
import sys

MUSIC = ['bgMusicA', 'bgMusicB']
EFFECTS = ['select', 'move', 'lifeUp', 'collected', 'unlock', 'victory', 'fail', 'tick', 'moo', 'hit']
RATE = 11025
WAVES = [bytes(2 * RATE * 10), bytes(2 * RATE // 4)]   # music: 10 s, effects: 0.25 s
BANK = b'myWaveBank'
ZERO_DB = 0xB4                                          # XACT's byte for a volume of 0 dB


def settings():
    header = b'XGSF' + struct.pack('<HHHIIB', 0, 42, 0, 0, 0, 0)
    header += struct.pack('<7H', 1, 0, 0, 0, 0, 0, 0)  # one category, no variables, RPCs or DSP
    cats = 19 + 14 + 44
    names = cats + 10
    ends = names + len(b'Global\0')
    header += struct.pack('<11I', cats, ends, 0, 0, 0, 0, names, ends, 0, 0, 0)
    category = struct.pack('<BHHBHBB', 0xFF, 0, 0, 0, 0, ZERO_DB, 0x02)
    return header + category + b'Global\0'


def wave_bank():
    data = 52
    meta = data + 96
    play = meta + 24 * len(WAVES)
    entries = b''
    offset = 0
    for wave in WAVES:
        fmt = (1 << 2) | (RATE << 5) | (2 << 23)  # PCM, mono, block align 2 (MonoGame reads 16 bits)
        entries += struct.pack('<IIIIII', 0, fmt, offset, len(wave), 0, 0)
        offset += len(wave)
    segments = [(data, 96), (meta, len(entries)), (0, 0), (0, 0), (play, offset)]
    header = b'WBND' + struct.pack('<ii', 46, 44) + b''.join(struct.pack('<ii', *s) for s in segments)
    bank_data = struct.pack('<ii', 0, len(WAVES)) + BANK.ljust(64, b'\0') + struct.pack('<iiiiq', 24, 64, 4, 0, 0)
    return header + bank_data + entries + b''.join(WAVES)


def sound_bank():
    cues = MUSIC + EFFECTS
    names = b''.join(name.encode() + b'\0' for name in cues)
    bank_names = 74
    simple_cues = bank_names + 64
    sounds = simple_cues + 5 * len(cues)
    cue_names = sounds + 12 * len(cues)
    header = b'SDBK' + struct.pack('<HHHIIB', 0, 43, 0, 0, 0, 0)
    header += struct.pack('<HHHHBHHH', len(cues), 0, 0, len(cues), 1, len(cues), len(names), 0)
    header += struct.pack('<10I', simple_cues, 0, cue_names, 0, 0, 0, bank_names, 0, 0, sounds)
    table = b''.join(struct.pack('<BI', 0, sounds + 12 * i) for i in range(len(cues)))
    records = b''.join(struct.pack('<BHBhBHHB', 0, 0, ZERO_DB, 0, 0, 0, 0 if cue in MUSIC else 1, 0) for cue in cues)
    return header + BANK.ljust(64, b'\0') + table + records + names


def main(folder):
    os.makedirs(folder, exist_ok=True)
    for name, content in (('xact.xgs', settings()), ('myWaveBank.xwb', wave_bank()), ('mySoundBank.xsb', sound_bank())):
        with open(os.path.join(folder, name), 'wb') as f:
            f.write(content)


if __name__ == '__main__':
    main(sys.argv[1])
